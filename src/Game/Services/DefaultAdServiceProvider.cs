/*
 * Unity component that serves rewarded video ads through AdvertisingManager. Start picks the
 * platform, either from the runtime or from the inspector, registers a Chartboost wrapper with
 * that platform's settings, sets the video priority and connects. Connected state is set only when
 * the connect result reports video as connected, and Load, IsReady and Show do nothing until then.
 * Aliases whose load succeeded are kept in _loadedAlias until they are shown. Each show result is
 * passed to EventServiceProvider together with the reward from RewardedAdsSettings.
 */
using Assets.Scripts.Game.Settings;
using Cyvatix.AdvertisingCore;
using Cyvatix.ChartboostWrapper;
using Cyvatix.UnityAdsWrapper;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Services
{
    [DisallowMultipleComponent]
    public sealed class DefaultAdServiceProvider : AComponent, IAdServiceProvider
    {
        #region Fields

        public RewardedVideoSettings RewardedAdsSettings;

        public ChartboostSettings _androidChartboostSettings;

        public UnityAdsSettings _androidUnityAdsSettings;

        public ChartboostSettings _iOSChartboostSettings;

        public UnityAdsSettings _iOSUnityAdsSettings;

        /// <summary>
        /// Created in Start. Holds the aliases whose load succeeded and which have not been shown
        /// yet.
        /// </summary>
        HashSet<string> _loadedAlias;

        /// <summary>
        /// Number of Load calls still waiting for a load result.
        /// </summary>
        int _pendingLoads;

        #region AdsPlatform

        AdvertisingManager _adsManager;

        /// <summary>
        /// Becomes Started during Start and Connected only in OnConnectResult.
        /// </summary>
        AdsState _adsState;

        [SerializeField]
        bool _autoAdsPlatform;

        [SerializeField]
        AdsPlatform _adsPlatorm;

        #endregion

        #endregion

        #region IAdServiceProvider methods

        bool IAdServiceProvider.IsReady(string alias)
        {
            // Connected is set only in OnConnectResult, which runs after Start has created
            // _loadedAlias, so this check also keeps the set lookup away from a null set.
            if (_adsState != AdsState.Connected)
                return false;

            return _loadedAlias.Contains(alias);
        }


        void IAdServiceProvider.Load(string alias)
        {
            if (_adsState != AdsState.Connected)
                return;

            // Subscribes once for all pending loads and unsubscribes when the last result arrives.
            if (_pendingLoads++ == 0)
                _adsManager.VideoLoadResult += OnVideoLoadResult;
            // Example: two Loads raise the counter to 2 and attach the handler once; the first
            // result drops it to 1, and the second drops it to 0 and detaches the handler.
            _adsManager.LoadVideo(alias);
        }

        void IAdServiceProvider.Show(string alias)
        {
            if(_adsState != AdsState.Connected)
                return;

            if (!_loadedAlias.Contains(alias))
                return;

            // Removed before showing, so the same load cannot be shown twice; another Load is
            // needed first.
            _loadedAlias.Remove(alias);
            // Attached for each Show and detached by OnVideoShowResult when the result arrives.
            _adsManager.VideoShowResult += OnVideoShowResult;
            _adsManager.ShowVideo(alias);
        }

        int IAdServiceProvider.GetAdTimeOutInMinutes(string alias)
        {
            return RewardedAdsSettings.GetAdTimeOutInMinutes(alias);
        }

        #endregion

        #region Advertising

        private void Start()
        {
            // Skips setup once the manager has been assigned.
            if (_adsManager != null) return;

            // With auto mode off, the _adsPlatorm value set in the inspector is used as is.
            if (_autoAdsPlatform)
            {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _adsPlatorm = AdsPlatform.Android;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    _adsPlatorm = AdsPlatform.iOS;
                    break;
                default:
                    _adsPlatorm = AdsPlatform.None;
                    break;
                }
            }

            // With no platform, the state is never set, so every ad call returns early.
            if (_adsPlatorm == AdsPlatform.None) return;

            var chartboostSettings = _adsPlatorm == AdsPlatform.Android ? _androidChartboostSettings: _iOSChartboostSettings;
            var unityAdsSettings = _adsPlatorm == AdsPlatform.Android ? _androidUnityAdsSettings : _iOSUnityAdsSettings;
            

            _loadedAlias = new HashSet<string>();
            _adsManager = AdvertisingManager.Instance;

            // Unity object truth test: false when the settings asset is unassigned, in which case
            // no video network is registered but Connect still runs.
            if (chartboostSettings)
            {
                var chartboostWrapper = new ChartboostWrapper(chartboostSettings);
                _adsManager.RegisterVideo(chartboostWrapper);
            }

            _adsState = AdsState.Started;

            // The priority list names only the Chartboost wrapper, by its type name.
            string[] videoSequence = new string[] { typeof(ChartboostWrapper).Name };

            _adsManager.SetVideoPriority(videoSequence);

            _adsManager.ConnectResult += OnConnectResult;
            _adsManager.Connect();
        }

        void OnConnectResult(object sender, ConnectionResultEventArgs e)
        {
            // Detached right away, so only the first connect result is handled.
            _adsManager.ConnectResult -= OnConnectResult;

            // If video failed to connect, the state stays Started and ad calls stay no-ops.
            if (e.Result.VideoConnected)
            {
                _adsState = AdsState.Connected;
            }
        }

        void OnVideoLoadResult(object sender, LoadingResultEventArgs e)
        {
            // The greater-than-zero check keeps the counter from going negative when a result
            // arrives that no Load here is waiting for.
            if (_pendingLoads > 0 && --_pendingLoads == 0)
                _adsManager.VideoLoadResult -= OnVideoLoadResult;

            if (e.Result == LoadingResult.Success)
            {
                _loadedAlias.Add(e.Alias);
            }
        }

        void OnVideoShowResult(object sender, Cyvatix.Core.ActionResultEventArgs e)
        {
            _adsManager.VideoShowResult -= OnVideoShowResult;

            // The reward is looked up and reported whether or not the show succeeded; the success
            // flag is passed along so the receiver can tell.
            int reward = RewardedAdsSettings.GetInternalReward(e.Alias);
            EventServiceProvider.OnRewardedVideoShowed(e.Success, e.Alias, reward);
        }
        #endregion
    }
}
