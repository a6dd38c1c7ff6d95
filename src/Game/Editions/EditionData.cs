using System.Collections;
using UnityEngine;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace Game.Editions 
{ 
	[System.Serializable]
	public sealed class EditionData 
	{
		[SerializeField] private string m_nameEdition;

		[Header("Platform Specific")]
		[SerializeField] private SplashData m_splashData;

		[Header("Ads Settings")]
		[SerializeField] private AdsData _adsData;

		[SerializeField] private PlatformExecutableData m_platformExecutableData;
		/// <summary>
		/// Shortcut file name appended to RootFolder. An empty value makes LoadURLFile skip loading
		/// entirely.
		/// </summary>
		[SerializeField] private string _urlName = "play.url";
		[SerializeField] private bool _playWithoutUrl;
		/// <summary>
		/// Not serialized. It stays empty until LoadURLFile parses a shortcut, and it is set to
		/// empty if the file lacks the expected tokens.
		/// </summary>
		private string _url = string.Empty;
		[SerializeField] private string _storeUrl;

		[Header("Game Specific")]
		[SerializeField] private bool _isDesktop;
		[SerializeField] private bool _isExitBtnEnable;
		[SerializeField] private bool _isUseLivesAndCoins;
		[SerializeField] private bool _isFreeCoins;
		[SerializeField] private bool _isBoosterCanDrop;
		[SerializeField] private bool _isUsingAppRate;
		[SerializeField] private string _copyrightText = string.Empty;
		[SerializeField] private int _adPastLevelNumber;
		[SerializeField] private int _additionalTime;
		[SerializeField] private int _additionalMoves;
		[SerializeField] private int _liveCooldown;
		[SerializeField] private bool _isPartyUpOnLose;
		[SerializeField] private BoosterForReward[] _boosterForReward;

		/// <summary>
		/// Default used when the edition JSON omits this value. Edition replaces it with game.bin's
		/// lang once it finds a matching edition.
		/// </summary>
		[SerializeField] private string _forcedLanguageCode = "en-US";

		/// <summary>
		/// Cache for RootFolder. An empty value means the root has not been computed yet.
		/// </summary>
		private string m_rootFolder = string.Empty;

		/// <summary>
		/// Starts as an empty array, so readers before loading see no splashes rather than null.
		/// UnloadSplashImageFiles later sets it to null.
		/// </summary>
		private Sprite[] m_splashImages = new Sprite[0];

		public bool PlayWithoutUrl { get { return _playWithoutUrl; } }
		public string EditionName { get { return m_nameEdition; } }
		public bool IsExitBtnEnable { get { return _isExitBtnEnable; } }
		public bool IsShowAdsBetweenLevels { get { return _adsData.IsShowAdsBetweenLevels; } }
		public bool IsShowAdsLifeShop { get { return _adsData.IsShowAdsLifeShop; } }
		public float SplashFadeDuration { get { return m_splashData.SplashFadeDuration; } }
		public float SplashShowDuration { get { return m_splashData.SplashShowDuration; } }
		public Sprite[] SplashImages { get { return m_splashImages; } private set { m_splashImages = value; } }
		public string CopyrightText { get { return _copyrightText; } }
		public string URL { get { return _url; } private set { _url = value; } }
		public string StoreUrl { get { return _storeUrl; } }
		public string ForcedLanguageCode { get { return _forcedLanguageCode; } set { _forcedLanguageCode = value; } }
		public bool IsDesktop { get { return _isDesktop; } }
		public bool IsUseLivesAndCoins { get { return _isUseLivesAndCoins; } }
		public bool IsBoosterCanDrop { get { return _isBoosterCanDrop; } }
		public bool IsUsingAppRate { get { return _isUsingAppRate; } }
		public bool IsFreeCoins { get { return _isFreeCoins; } }
		public int AdditionalTime { get { return _additionalTime; } }
		public int AdditionalMoves { get { return _additionalMoves; } }

		private string URLPath
		{
			get
			{
				var rootFolder = RootFolder;
				var urlName = URLName;
				// Plain concatenation, so RootFolder's trailing slash is what separates the folder
				// from the file name.
				var urlPath = string.Format("{0}{1}", rootFolder, urlName);
				return urlPath;
			}
		}
		private string URLName { get { return _urlName; } }
		private string RootFolder
		{
			get
			{
				// Computed on first use and cached in m_rootFolder for later calls.
				if (string.IsNullOrEmpty(m_rootFolder))
				{
					const string FILE_PROTOCOL = "file://";
					var dataPath = Application.dataPath;
					var platform = Application.platform;
					var additionalPath = string.Empty;
					switch (platform)
					{
						// macOS players get a single slash after the data path. Every other
						// platform goes one folder up, to the folder that contains the data
						// folder.
						case RuntimePlatform.OSXPlayer:
							additionalPath = "/";
							break;
						default:
							additionalPath = "/../";
							break;
					}
					m_rootFolder = string.Format("{0}{1}{2}", FILE_PROTOCOL, dataPath, additionalPath);
				}
				return m_rootFolder;
			}
		}
		private string SplashFolderPath
		{
			get
			{
				var rootFolder = RootFolder;
				var splashFolder = m_splashData.SplashFolderPath;
				var fullFolderPath = string.Format("{0}{1}", rootFolder, splashFolder);
				return fullFolderPath;
			}
		}
		private string[] SplashNames { get { return m_splashData.SplashNames; } }
		private string PlatformExecutablePath
		{
			get
			{
				const string FILE_PROTOCOL = "file://";
				var rootFolder = RootFolder.Replace(FILE_PROTOCOL, string.Empty);
				var exeFolder = m_platformExecutableData.FolderName;
				var fullPathToExe = string.Format("{0}{1}", rootFolder, exeFolder);
				return fullPathToExe;
			}
		}
		public int AdPastLevelNumber { get { return _adPastLevelNumber; } }
		public bool IsPartyUpOnLose { get { return _isPartyUpOnLose; } }
		public int LiveCooldown { get { return _liveCooldown; } }

		/// <summary>
		/// Returns the free flag of the first entry whose name matches exactly. An unknown name
		/// gives false.
		/// </summary>
		public bool GetAvalibleBoosterForReward(string _name)
		{
			foreach (BoosterForReward _bfr in _boosterForReward)
			{
				if (_name == _bfr._name)
					return _bfr._isAvailableFree;
			}

			return false;
		}

		/// <summary>
		/// Coroutine that loads each configured splash as folder/name.png, one at a time, yielding
		/// until each WWW request finishes. Run it with StartCoroutine and let it complete before
		/// relying on SplashImages.
		/// </summary>
		public IEnumerator LoadSplashImageFiles()
		{
			string splashFolder = SplashFolderPath;
			string[] splashNames = SplashNames;

			int splashNamesCount = splashNames.Length;
			// The array is sized up front so index i always matches splash name i. An image that
			// fails to load leaves its slot null.
			SplashImages = new Sprite[splashNamesCount];
            // The local reference keeps filling the same array even if SplashImages is replaced
            // during the yields.
            var splashImages = SplashImages;
			for (int i = 0; i < splashNamesCount; i++)
			{
				string splashName = splashNames[i];
				string pathToSplash = string.Format("{0}/{1}.png", splashFolder, splashName);
				WWW splashLoader = new WWW(pathToSplash);
				yield return splashLoader;

				var splashTexture = splashLoader.texture;
				if (splashTexture != null) {
					// A centred pivot and a rect covering the whole texture make the sprite show
					// the full image.
					var pivot = new Vector2(0.5f, 0.5f);
					var rect = new Rect(0f, 0f, splashTexture.width, splashTexture.height);
					var splashSprite = Sprite.Create(splashTexture, rect, pivot);
					splashSprite.name = splashName;
					splashImages[i] = splashSprite;
				}

				// Releases the request before the next file is requested.
				splashLoader.Dispose();
			}
		}
		/// <summary>
		/// Drops the sprite references first so that UnloadUnusedAssets can free the splash
		/// textures. The coroutine ends when unloading completes.
		/// </summary>
		public IEnumerator UnloadSplashImageFiles()
		{
			SplashImages = null;
			yield return Resources.UnloadUnusedAssets();
		}
		/// <summary>
		/// Coroutine that reads the shortcut file at URLPath and stores the parsed address in URL.
		/// With no URL name configured, it ends at once and leaves URL unchanged.
		/// </summary>
		public IEnumerator LoadURLFile()
		{
			var urlName = URLName;
			if (string.IsNullOrEmpty(urlName)) {
				yield break;
			}

			var urlPath = URLPath;
			WWW urlLoader = new WWW(urlPath);
			yield return urlLoader;

			// Empty text means the shortcut was missing or unreadable. The app is then asked to
			// quit unless the active edition, read through Edition.Data, allows play without a
			// URL.
			if (string.IsNullOrEmpty(urlLoader.text) && !Edition.Data.PlayWithoutUrl) {
				Application.Quit();
			}

			var urlText = urlLoader.text;
			// Text that lacks either shortcut token parses to an empty URL.
			var internetShortcutParser = new InternetShortcutParser(urlText);
			URL = internetShortcutParser.URL;
		}
		/// <summary>
		/// The Conditional attribute removes every call to this method from builds where
		/// UNITY_STANDALONE_WIN is not defined.
		/// </summary>
		[Conditional("UNITY_STANDALONE_WIN")]
		public void RunExecutable()
		{
			string fileName = m_platformExecutableData.ExecutableName;
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}

			string fullPathToExe = PlatformExecutablePath;
			string fullPathToExeWithName = string.Format("{0}/{1}", fullPathToExe, fileName);
			// Launches only when a file exists at PlatformExecutablePath/ExecutableName. A missing
			// file is skipped without error.
			if (File.Exists(fullPathToExeWithName))
			{
				Process.Start(fullPathToExeWithName);
			}
		}

		[System.Serializable]
		private struct SplashData
		{
			[SerializeField] private float m_splashFadeDuration;
			[SerializeField] private float m_splashShowDuration;
			[SerializeField] private string m_splashFolderName;
			[SerializeField] private string[] m_splashNames;

			public float SplashFadeDuration { get { return m_splashFadeDuration; } }
			public float SplashShowDuration { get { return m_splashShowDuration; } }
			public string SplashFolderPath { get { return m_splashFolderName; } }
			public string[] SplashNames { get { return m_splashNames; } }
		}
		[System.Serializable]
		private struct PlatformExecutableData
		{
			[SerializeField] private string m_folderName;
			[SerializeField] private string m_executableName;

			public string FolderName { get { return m_folderName; } }
			public string ExecutableName { get { return m_executableName; } }
		}
		[System.Serializable]
		private struct AdsData {
			[SerializeField] private bool _isShowAdsBetweenLevels;
			[SerializeField] private bool _isShowAdsLifeShop;

			public bool IsShowAdsBetweenLevels { get { return _isShowAdsBetweenLevels; } }
			public bool IsShowAdsLifeShop { get { return _isShowAdsLifeShop; } }
		}
		/// <summary>
		/// Parses Windows internet-shortcut text. Valid input must contain both the
		/// [InternetShortcut] section token and a URL= entry.
		/// </summary>
		private struct InternetShortcutParser 
		{
			private static readonly string INTERNET_SHORTCUT_TOKEN = "[InternetShortcut]";
			private static readonly string URL_TOKEN = "URL=";

			private string m_url;

			public InternetShortcutParser(string _urlFileContent) 
			{
				// A struct constructor must assign every field before it calls instance methods,
				// so m_url is set first.
				m_url = string.Empty;

				bool isDataValid = IsDataValid(_urlFileContent);
				if (isDataValid) {
					m_url = GetURL(_urlFileContent);
				}
			}

			public string URL { get { return m_url; } }

			private bool IsDataValid(string _data)
			{
				if (string.IsNullOrEmpty(_data))
				{
					return false;
				}

				bool hasURLtoken = _data.Contains(URL_TOKEN);
				bool hasInternetShortcutToken = _data.Contains(INTERNET_SHORTCUT_TOKEN);
				return hasURLtoken && hasInternetShortcutToken;
			}
			/// <summary>
			/// Returns the first line containing URL= with every occurrence of the token removed,
			/// so "URL=abc" gives "abc". Any other text on that line is kept.
			/// </summary>
			private string GetURL(string _data)
			{
				var sr = new StringReader(_data);
				while (true)
				{
					var line = sr.ReadLine();
					if (line == null)
					{
						break;
					}

					bool hasURLtoken = line.Contains(URL_TOKEN);
					if (hasURLtoken)
					{
						string url = line.Replace(URL_TOKEN, string.Empty);
						return url;
					}
				}
				// Not reached from the constructor, because IsDataValid has already shown that
				// some line contains the token.
				return null;
			}
		}
	}

	/// <summary>
	/// Wrapper needed because JsonUtility cannot deserialize a bare JSON array. The edition file's
	/// top-level object holds this list.
	/// </summary>
	[System.Serializable]
	public class EditionDataList {
		public List<EditionData> listEditionData;
	}
	/// <summary>
	/// Contents of game.bin: the edition name to select and the language to force on it.
	/// </summary>
	[System.Serializable]
	public class GameEdition {
		public string edition;
		public string lang;
	}

	/// <summary>
	/// Per-booster free-reward flag, looked up by name in GetAvalibleBoosterForReward.
	/// </summary>
	[System.Serializable]
	public class BoosterForReward {
		public string _name;
		public bool _isAvailableFree;
	}
}
