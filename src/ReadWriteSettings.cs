/*
 * Persists player audio and display settings. On desktop editions Save serialises a
 * SettingsContainer to JSON and encrypts it with AES, using this class's static key and IV. It
 * writes the result to a file under Unity's persistent data path, and Load reverses those steps
 * into GlobalSettings. Other editions go through the profile service, and only the music and sound
 * volumes are copied from it. Both directions use the same key and IV, so Load can read what Save
 * wrote.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Framework.Types;
using Game.Services;
using Game.Settings;
using Game.Editions;

/// <summary>
/// JsonUtility uses the field names as JSON keys, so renaming a field stops it being read from
/// existing files.
/// </summary>
[Serializable]
public class SettingsContainer {
					[SerializeField]
					public float m_soundVolume = 1;

					[SerializeField]
					public float m_musicVolume = 1;

					[SerializeField]
					public bool fullScreen = true;

					[SerializeField]
					public bool gameCursor = true;
}

public class ReadWriteSettings {
    private static readonly byte[] IV = new byte[16];
    private static readonly byte[] KEY = new byte[32];
    private const string DATA_FILE_NAME_DEFAULT = "Settings.bin";

    /// <summary>
    /// DataFileName falls back to the default name when this becomes empty.
    /// </summary>
    private static string m_dataFileName = "Settings.bin";
    private static string m_dataFilePath;

    /// <summary>
    /// Built once on first use; later changes to DataFileName do not change the cached path.
    /// </summary>
    protected static string DataFilePath {
        get {
            if (string.IsNullOrEmpty(m_dataFilePath)) {
                m_dataFilePath = string.Format("{0}/{1}", Application.persistentDataPath, DataFileName);
            }
            return m_dataFilePath;
        }
    }

    public static string DataFileName {
        get {
            if (string.IsNullOrEmpty(m_dataFileName)) {
            								m_dataFileName = DATA_FILE_NAME_DEFAULT;
            }
            return m_dataFileName;
        }
    }

    /// <summary>
    /// When the file is absent nothing changes, so the current GlobalSettings values remain. Read,
    /// decryption and JSON errors are not caught and reach the caller.
    /// </summary>
    public static void Load( GlobalSettings _globalSettings) {
						if (_globalSettings == null) {
										Debug.Log("Я не нашел глобальные настройки");
										return;
						}

						if (Edition.HasData && Edition.Data.IsDesktop) {
											string filePath = DataFilePath;
											if (File.Exists(filePath)) {
															byte[] data = File.ReadAllBytes(filePath);
															string temp = DecryptByteData(data);

															SettingsContainer sc = JsonUtility.FromJson<SettingsContainer>(temp);
															if (sc == null) {
																			Debug.Log("Я не нашёл файл настроек");
																			return;
															}
															_globalSettings.MusicVolume = sc.m_musicVolume;
															_globalSettings.SoundVolume = sc.m_soundVolume;
															_globalSettings.FullScreen = sc.fullScreen;
															_globalSettings.GameCursor = sc.gameCursor;
											}
						} else {
											// On non-desktop editions only the volumes are loaded,
											// and FullScreen and GameCursor keep their values.
											IProfileServiceProvider profileServiceProvider = Singleton<ServiceLocator>.Instance.ProfileServiceProvider;
											profileServiceProvider.Load();

											_globalSettings.MusicVolume = profileServiceProvider.MusicVolume;
											_globalSettings.SoundVolume = profileServiceProvider.SoundVolume;
						}
    }

    /// <summary>
    /// A desktop save replaces the whole file. On other editions the GlobalSettings values are not
    /// passed to the profile provider here.
    /// </summary>
    public static void Save( GlobalSettings _globalSettings) {
						string filePath = DataFilePath;
						SettingsContainer sc = new SettingsContainer();

						if (_globalSettings == null) {
										Debug.Log("Я не нашел глобальные настройки");
										return;
						}

						if (Edition.HasData && Edition.Data.IsDesktop) {
										sc.m_musicVolume = _globalSettings.MusicVolume;
										sc.m_soundVolume = _globalSettings.SoundVolume;
										sc.fullScreen = _globalSettings.FullScreen;
										sc.gameCursor = _globalSettings.GameCursor;

										string temp = JsonUtility.ToJson(sc);

										byte[] data = EncryptStringData(temp);

										File.WriteAllBytes(filePath, data);
						} else {
										IProfileServiceProvider profileServiceProvider = Singleton<ServiceLocator>.Instance.ProfileServiceProvider;
										profileServiceProvider.Save();
						}
    }

    /// <summary>
    /// Uses AesManaged defaults (CBC with PKCS7 padding), which must match EncryptStringData. The
    /// decrypted bytes are read as text through StreamReader.
    /// </summary>
    internal static string DecryptByteData(byte[] _data) {
        string data = string.Empty;
        using (AesManaged aesManaged = new AesManaged()) {
            aesManaged.IV = IV;
            aesManaged.Key = KEY;
            ICryptoTransform decryptor = aesManaged.CreateDecryptor(aesManaged.Key, aesManaged.IV);
            using (MemoryStream memoryStream = new MemoryStream(_data)) {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read)) {
                    using (StreamReader streamReader = new StreamReader(cryptoStream)) {
                        data = streamReader.ReadToEnd();
                    }
                }
            }
        }
        return data;
    }

    /// <summary>
    /// Encrypts the UTF-8 text written by StreamWriter, with the same key, IV and defaults that
    /// DecryptByteData expects.
    /// </summary>
    internal static byte[] EncryptStringData(string _data) {
        byte[] data;
        using (AesManaged aesManaged = new AesManaged()) {
            aesManaged.IV = IV;
            aesManaged.Key = KEY;
            ICryptoTransform encryptor = aesManaged.CreateEncryptor(aesManaged.Key, aesManaged.IV);
            using (MemoryStream memoryStream = new MemoryStream()) {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)) {
                    using (StreamWriter streamWriter = new StreamWriter(cryptoStream)) {
                        streamWriter.Write(_data);
                    }
                    // Read only after the writer is disposed, because disposing it closes the
                    // CryptoStream, which writes the final padded block; reading earlier would
                    // lose that block.
                    data = memoryStream.ToArray();
                }
            }
        }
        return data;
    }
}
