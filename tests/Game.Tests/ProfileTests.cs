/*
 * Checks the profile provider against real files and the event service. The constructor registers
 * an event service in the ServiceLocator singleton; NewProvider then builds and registers each
 * profile provider in that same locator. One test saves through one provider and loads through a
 * second, reading Profile.bin from the per-test data folder that SceneTest sets up; the other
 * counts coin events.
 */
using System.Collections.Generic;
using System.IO;
using Framework.Types;
using Game.Host;
using Game.Data;
using Game.Events;
using Game.Profiles;
using Game.Services;
using Game.Types;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's profile as EntryPoint joins it: a provider registered in the service locator,
    /// saved to its file and loaded by a fresh provider, its events sent through the event service.
    /// </summary>
    public sealed class ProfileTests : SceneTest
    {
        /// <summary>
        /// Keeps every value the coins event delivers, in arrival order, so the test can compare
        /// the whole sequence.
        /// </summary>
        private sealed class CoinsListener : ICoinsChangeHandler
        {
            public readonly List<int> m_values = new List<int>();

            public void OnCoinsChange(int _value)
            {
                m_values.Add(_value);
            }
        }

        private readonly IEventServiceProvider m_events;

        public ProfileTests()
        {
            m_events = Add<DefaultEventServiceProvider>("Events");
            Singleton<ServiceLocator>.Instance.Register(m_events);
        }

        [Fact]
        public void SingleProfileSurvivesSaveAndAFreshProvidersLoad()
        {
            IProfileServiceProvider profile = NewProvider<DefaultProfileServiceProvider>("m_newPlayerProfileSettings");
            profile.Coins = 120;
            profile.SetStarsCount("Level003", 2);
            profile.SetRemainingBoosterUses(BoosterConstants.SECOND_BOOSTER_ID, 4, EBoosterRemainingUsesChangeType.BUY);
            // Save writes Profile.bin into m_dataFolder, which SceneTest made
            // Application.persistentDataPath.
            profile.Save();

            // A second provider with fresh default settings, so any value read after Load can only
            // come from the saved file.
            IProfileServiceProvider loaded = NewProvider<DefaultProfileServiceProvider>("m_newPlayerProfileSettings");
            loaded.Load();

            Assert.True(File.Exists(Path.Combine(m_dataFolder, "Profile.bin")));
            Assert.Equal(120, loaded.Coins);
            Assert.Equal(2, loaded.GetStarsCount("Level003"));
            Assert.Equal(4, loaded.GetRemainingBoosterUses(BoosterConstants.SECOND_BOOSTER_ID));
        }

        [Fact]
        public void ChangingCoinsRaisesTheCoinsEventOnlyWhenTheyChange()
        {
            IProfileServiceProvider profile = NewProvider<DefaultProfileServiceProvider>("m_newPlayerProfileSettings");
            var listener = new CoinsListener();
            m_events.AddListener<ICoinsChangeHandler>(listener);

            profile.Coins = 40;
            // The repeated 40 must raise nothing, so the listener ends with exactly 40 then 15.
            profile.Coins = 40;
            profile.Coins = 15;

            Assert.Equal(new[] { 40, 15 }, listener.m_values);
        }

        /// <summary>
        /// A provider object as the scene holds it, with its default profile settings asset, then
        /// registered the way EntryPoint registers it.
        /// </summary>
        private static T NewProvider<T>(string _settingsField) where T : DefaultProfileServiceProvider
        {
            var settings = ScriptableObject.CreateInstance<DefaultProfileSettings>();
            // A new Profile on each call, so the two providers in the save test never start from
            // the same default object.
            Prefabs.Set(settings, "m_profile", new Profile());
            var gameObject = new GameObject(typeof(T).Name);
            // Inactive while its settings field is set: Unity holds back Awake on an inactive
            // object until SetActive(true), so the provider wakes with its settings in place.
            gameObject.SetActive(false);
            T provider = gameObject.AddComponent<T>();
            Prefabs.Set(provider, _settingsField, settings);
            gameObject.SetActive(true);
            Singleton<ServiceLocator>.Instance.Register(provider);
            return provider;
        }
    }
}
