/*
 * Ad provider that shows nothing. Every placement reports ready and loading does nothing. Showing
 * immediately raises OnRewardedVideoShowed as successful, with the placement's internal reward
 * from AdsSettings.
 */
namespace Game.Services
{
    using UnityEngine;

    using Game.Events;
    using Game.Settings;

    [DisallowMultipleComponent]
    public sealed class FakeAdServiceProvider : AComponent, IAdServiceProvider
    {
        [Framework.Types.ReadOnly]
        [SerializeField]
        private string _placement;

        [SerializeField]
        private AdsSettings _settings;

        private AdsSettings Settings
        {
            get { return _settings; }
        }

        private string Placement
        {
            get { return _placement; }

            set { _placement = value; }
        }

        bool IAdServiceProvider.IsReady(string _placement)
        {
            return true;
        }

        public void Load(string alias)
        {
            
        }

        /// <summary>
        /// The parameter shadows the _placement field, so the field is set through the Placement
        /// property. An unknown placement gives a reward of 0.
        /// </summary>
        void IAdServiceProvider.Show(string _placement)
        {
            Placement = _placement;
            int reward = Settings.GetInternalReward(_placement);
            EventServiceProvider.OnRewardedVideoShowed(true, _placement, reward);
        }

        int IAdServiceProvider.GetAdTimeOutInMinutes(string _placement)
        {
            return Settings.GetAdTimeOutInMinutes(_placement);
        }

    }
}
