using System;
using System.Reflection;
using Assets.Scripts.Game.Settings;
using Cyvatix.ChartboostWrapper;
using Cyvatix.UnityAnalytics;
using Game.Assets;
using Game.Data;
using Game.Panels;
using Game.Profiles;
using Game.Services;
using Game.Settings;
using UnityEngine;
using UnityEngine.Audio;
using static Game.Host.Prefabs;
using Object = UnityEngine.Object;

namespace Game.Host
{
    /// <summary>
    /// The boot scene as Unity loads it: its objects, their serialized fields and the settings assets
    /// they name, in the plainest form the start needs. Prefabs are not part of the repository, so the
    /// content provider's asset list is empty.
    /// </summary>
    public static class BootScene
    {
        public const string APPLICATION_VERSION = "1.0";
        public const string APPLICATION_BUILD = "1";

        /// <summary>
        /// Runs the [RuntimeInitializeOnLoadMethod] methods (Edition.LoadEdition), then builds the scene
        /// and loads it: Awake and OnEnable in scene order, the EntryPoint first (it registers the
        /// services the others use). Start follows on the first frame.
        /// </summary>
        public static EntryPoint Load()
        {
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);

            // The scene's objects are built under an inactive root, so that no message runs before
            // their fields are set.
            GameObject scene = new GameObject("Boot");
            scene.SetActive(false);

            GlobalSettings globalSettings = ScriptableObject.CreateInstance<GlobalSettings>();
            Set(globalSettings, "m_applicationVersion", APPLICATION_VERSION);
            Set(globalSettings, "m_applicationBuild", APPLICATION_BUILD);

            EntryPoint entryPoint = Add(scene, "EntryPoint").AddComponent<EntryPoint>();
            GameObject container = Add(scene, "Services");
            GameObject fakeContainer = Add(scene, "FakeServices");
            GameObject defaultProfile = Add(scene, "DefaultProfile");
            GameObject multipleProfile = Add(scene, "MultipleProfile");
            GameObject camera = Add(scene, "Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographic = true;

            DefaultAdServiceProvider ads = container.AddComponent<DefaultAdServiceProvider>();
            // The platform is taken from the player: Android or iOS connect the ad network, others show no ads.
            Set(ads, "_autoAdsPlatform", true);
            ads.RewardedAdsSettings = ScriptableObject.CreateInstance<RewardedVideoSettings>();
            ads._androidChartboostSettings = ScriptableObject.CreateInstance<ChartboostSettings>();
            ads._iOSChartboostSettings = ScriptableObject.CreateInstance<ChartboostSettings>();
            Set(container.AddComponent<DefaultAnalyticsServiceProvider>(), "_settings", ScriptableObject.CreateInstance<UnityAnalyticsSettings>());
            // The project's store: a purchase made here is never paid.
            Set(container.AddComponent<FakeStoreServiceProvider>(), "m_purchaseProductResult", false);
            DefaultAudioServiceProvider audio = container.AddComponent<DefaultAudioServiceProvider>();
            Set(audio, "m_audioMixer", new AudioMixer());
            Set(audio, "m_globalSettings", globalSettings);
            Set(container.AddComponent<DefaultContentServiceProvider>(), "m_assetInfoList", ScriptableObject.CreateInstance<AssetInfoList>());
            container.AddComponent<DefaultEventServiceProvider>();
            Set(container.AddComponent<DefaultGameServiceProvider>(), "m_globalSettings", globalSettings);
            container.AddComponent<DefaultLocalizationServiceProvider>();
            container.AddComponent<DefaultUIServiceProvider>();

            fakeContainer.AddComponent<FakeAdServiceProvider>();
            fakeContainer.AddComponent<FakeAnalyticsServiceProvider>();
            Set(fakeContainer.AddComponent<FakeStoreServiceProvider>(), "m_purchaseProductResult", false);

            DefaultProfileSettings profileSettings = NewPlayerProfileSettings();
            Set(defaultProfile.AddComponent<DefaultProfileServiceProvider>(), "m_newPlayerProfileSettings", profileSettings);
            Set(multipleProfile.AddComponent<MultipleProfileServiceProvider>(), "m_defaultProfileSettings", profileSettings);

            Set(entryPoint, "m_serviceProviderContainer", container);
            Set(entryPoint, "m_fakeServiceProviderContainer", fakeContainer);
            Set(entryPoint, "_defaultProfileProvider", defaultProfile);
            Set(entryPoint, "_multipleProfileProvider", multipleProfile);
            Set(entryPoint, "m_globalSettings", globalSettings);
            Set(entryPoint, "m_skipSplashState", false);

            Transform[] roots = new Transform[scene.transform.childCount];
            for (int i = 0; i < roots.Length; i++)
            {
                roots[i] = scene.transform.GetChild(i);
                Prefabs.Bake(roots[i].gameObject);
            }
            // Loading: the EntryPoint's Awake deactivates the profile provider it does not take, which
            // then never wakes. The objects are roots of the scene afterwards.
            scene.SetActive(true);
            foreach (Transform root in roots)
            {
                root.SetParent(null, false);
            }
            Object.DestroyImmediate(scene);
            return entryPoint;
        }

        /// <summary>
        /// True while an open screen takes the player's input (a panel not locked by a show, a hide or
        /// a modal panel above it).
        /// </summary>
        public static bool IsWaitingForPlayer
        {
            get { return Array.Exists(Object.FindObjectsOfType<Panel>(), _panel => !_panel.IsLocked); }
        }

        /// <summary>
        /// The starting profile of a new player: full lives.
        /// </summary>
        private static DefaultProfileSettings NewPlayerProfileSettings()
        {
            Profile profile = new Profile();
            // The getter makes the counter that a deserialized asset holds.
            _ = profile.Lives;
            profile.Lives = ProfileConstants.LIVES_MAX;
            DefaultProfileSettings settings = ScriptableObject.CreateInstance<DefaultProfileSettings>();
            Set(settings, "m_profile", profile);
            return settings;
        }

        private static GameObject Add(GameObject _scene, string _name)
        {
            GameObject gameObject = new GameObject(_name);
            gameObject.transform.SetParent(_scene.transform, false);
            return gameObject;
        }

    }
}
