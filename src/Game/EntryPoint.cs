/*
 * Bootstraps the game. Awake registers each service provider with the ServiceLocator, using fake
 * providers for some of them in the editor or in debug builds, then loads the profile and, when
 * assigned, the global settings. Start applies the volumes, records version changes and the first
 * launch to analytics and the profile, moves from the empty state to the splash, map or first
 * level, and sends a start event. The entry point then destroys its own GameObject.
 */
using DG.Tweening;
using Game.Data;
using Game.Editions;
using Game.Services;
using Game.Settings;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[DisallowMultipleComponent]
	public sealed class EntryPoint : AComponent
	{
		/// <summary>
		/// Holds the real providers; when it is unassigned, providers are looked up on this
		/// GameObject instead.
		/// </summary>
		[SerializeField]
		private GameObject m_serviceProviderContainer;

		/// <summary>
		/// Plays the same role for the fake providers used in the editor or in debug builds.
		/// </summary>
		[SerializeField]
		private GameObject m_fakeServiceProviderContainer;

		/// <summary>
		/// Only one of these two profile provider objects is used; GetPofileServiceProvider
		/// deactivates the other.
		/// </summary>
		[SerializeField]
		private GameObject _defaultProfileProvider;

		[SerializeField]
		private GameObject _multipleProfileProvider;

		[SerializeField]
		[Tooltip("Пропустить состояние Splash.")]
		private bool m_skipSplashState;

		[SerializeField]
		private GlobalSettings m_globalSettings;

		private bool SkipSplashState => m_skipSplashState;

		private GlobalSettings GlobalSettings => m_globalSettings;

		private GameObject ServiceProviderContainer => m_serviceProviderContainer;

		private GameObject FakeServiceProviderContainer => m_fakeServiceProviderContainer;

		private void Awake()
		{
			// Registration comes before the profile and settings loads, and Awake runs before
			// Start, which reads the registered providers.
			RegisterServices();
			ProfileServiceProvider.Load();
			if (GlobalSettings != null)
			{
				ReadWriteSettings.Load(GlobalSettings);
			}
		}

		private void Start()
		{
			DOTween.Init();
			IAudioServiceProvider audioServiceProvider = AudioServiceProvider;
			IProfileServiceProvider profileServiceProvider = ProfileServiceProvider;
			// Desktop editions take volumes from the global settings; other editions, or missing
			// edition data, use the volumes stored in the profile.
			if (Edition.HasData && Edition.Data.IsDesktop)
			{
				audioServiceProvider.EffectsVolume = GlobalSettings.SoundVolume;
				audioServiceProvider.MusicVolume = GlobalSettings.MusicVolume;
			}
			else
			{
				audioServiceProvider.EffectsVolume = profileServiceProvider.SoundVolume;
				audioServiceProvider.MusicVolume = profileServiceProvider.MusicVolume;
			}
			string build = profileServiceProvider.Build;
			string version = profileServiceProvider.Version;
			string applicationBuild = GlobalSettings.ApplicationBuild;
			string applicationVersion = GlobalSettings.ApplicationVersion;
			// If either the stored build or version differs from the application's, the "version"
			// user property is sent as the version followed by the build in parentheses. Both
			// values are then stored and saved, so the property is sent again only after the next
			// change.
			if (build != applicationBuild || version != applicationVersion)
			{
				Dictionary<string, object> value2 = new Dictionary<string, object>
				{
					{
						"version",
						$"{applicationVersion} ({applicationBuild})"
					}
				};
				Dictionary<string, object> userProperties = value2;
				AnalyticsServiceProvider.LogUserProperties(userProperties);
				profileServiceProvider.Build = applicationBuild;
				profileServiceProvider.Version = applicationVersion;
				profileServiceProvider.Save();
			}
			long firstEnterDate = profileServiceProvider.FirstEnterDate;
			// Zero means no first entry was recorded: today's local date is logged as the sign-up
			// date and its ticks are saved, so later starts skip this while the profile keeps the
			// value.
			if (firstEnterDate == 0L)
			{
				DateTime today = DateTime.Today;
				Dictionary<string, object> userProperties2 = new Dictionary<string, object>
				{
					{
						"sign_up_date",
						today.ToShortDateString()
					}
				};
				AnalyticsServiceProvider.LogUserProperties(userProperties2);
				profileServiceProvider.FirstEnterDate = today.Ticks;
				profileServiceProvider.Save();
			}
			// With the splash skipped, a finished first level leads to the map; otherwise play
			// starts directly in the first level.
			if (SkipSplashState)
			{
				if (ProfileServiceProvider.IsLevelComplete(ProfileServiceProvider.FirstLevelAssetId))
				{
					GameServiceProvider.DoTransitionFromNoneToMap();
				}
				else
				{
					GameServiceProvider.DoTransitionFromNoneToGame(ProfileServiceProvider.FirstLevelAssetId);
				}
			}
			else
			{
				GameServiceProvider.DoTransitionFromNoneToSplash();
			}
			SendAnalyticsStartGame();
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void RegisterServices()
		{
			bool isEditor = Application.isEditor;
			bool isDebugBuild = Debug.isDebugBuild;
			// In the editor, ads and analytics come from the fake container; the store also uses
			// its fake in any debug build.
			IAdServiceProvider service = isEditor ? GetFakeService<IAdServiceProvider>() : GetServiceProvider<IAdServiceProvider>();
			ServiceLocator.Register(service);
			IAnalyticsServiceProvider service2 = isEditor ? GetFakeService<IAnalyticsServiceProvider>() : GetServiceProvider<IAnalyticsServiceProvider>();
			ServiceLocator.Register(service2);
			IStoreServiceProvider service3 = (isEditor || isDebugBuild) ? GetFakeService<IStoreServiceProvider>() : GetServiceProvider<IStoreServiceProvider>();
			ServiceLocator.Register(service3);
			IAudioServiceProvider service4 = GetServiceProvider<IAudioServiceProvider>();
			ServiceLocator.Register(service4);
			IContentServiceProvider service5 = GetServiceProvider<IContentServiceProvider>();
			ServiceLocator.Register(service5);
			IEventServiceProvider service6 = GetServiceProvider<IEventServiceProvider>();
			ServiceLocator.Register(service6);
			IGameServiceProvider service7 = GetServiceProvider<IGameServiceProvider>();
			ServiceLocator.Register(service7);
			ILocalizationServiceProvider service8 = GetServiceProvider<ILocalizationServiceProvider>();
			ServiceLocator.Register(service8);
			IProfileServiceProvider pofileServiceProvider = GetPofileServiceProvider();
			ServiceLocator.Register(pofileServiceProvider);
			IUIServiceProvider service9 = GetServiceProvider<IUIServiceProvider>();
			ServiceLocator.Register(service9);
		}

		private TServiceProvider GetServiceProvider<TServiceProvider>() where TServiceProvider : Game.Services.IServiceProvider
		{
			GameObject serviceProviderContainer = ServiceProviderContainer;
			if (serviceProviderContainer == null)
			{
				return GetComponent<TServiceProvider>();
			}
			return serviceProviderContainer.GetComponent<TServiceProvider>();
		}

		private TFakeService GetFakeService<TFakeService>() where TFakeService : Game.Services.IServiceProvider
		{
			GameObject fakeServiceProviderContainer = FakeServiceProviderContainer;
			if (fakeServiceProviderContainer == null)
			{
				return GetComponent<TFakeService>();
			}
			return fakeServiceProviderContainer.GetComponent<TFakeService>();
		}

		private IProfileServiceProvider GetPofileServiceProvider()
		{
			bool flag = false;
			if (Edition.HasData)
			{
				flag = Edition.Data.IsDesktop;
			}
			// Desktop editions use the multiple profile provider, while all others and missing
			// edition data use the default one; the unused object is then deactivated.
			GameObject gameObject = flag ? _multipleProfileProvider : _defaultProfileProvider;
			IProfileServiceProvider component = gameObject.GetComponent<IProfileServiceProvider>();
			GameObject obj = flag ? _defaultProfileProvider : _multipleProfileProvider;
			obj.SetActive(value: false);
			return component;
		}

		private void SendAnalyticsStartGame()
		{
			IEventServiceProvider eventServiceProvider = EventServiceProvider;
			eventServiceProvider.OnSendAnalyticsData("GameStarted", ETypeAnalyticsData.LastCompleteLevel);
		}
	}
}
