// Stand-in for the Cyvatix plugin library's ChartboostWrapper module: a plain ad network, no network call; results come a frame later.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyvatix.AdvertisingCore;
using Cyvatix.Core;
using Cyvatix.Tools;

namespace Cyvatix.ChartboostWrapper
{
    /// <summary>
    /// Settings asset of the wrapper.
    /// </summary>
    public class ChartboostSettings : ScriptableObject
    {
    }

    /// <summary>
    /// Connects, loads a video and ends its show, each on the frame after the request, one request
    /// after another. A show needs a loaded video and uses it up.
    /// </summary>
    public class ChartboostWrapper : IVideoWrapper
    {
        #region Events

        public event EventHandler<ResultEventArgs> ConnectResult;

        public event EventHandler<ActionResultEventArgs> VideoLoadResult;

        public event EventHandler<ActionResultEventArgs> VideoShowResult;

        #endregion

        #region Fields

        private CoroutineQueue m_coroutineQueue = new CoroutineQueue();
        private HashSet<string> m_loadedAliases = new HashSet<string>();
        private bool m_isConnected;

        #endregion

        #region Constructors

        /// <summary>
        /// The stand-in reads nothing from the settings.
        /// </summary>
        public ChartboostWrapper(ChartboostSettings _settings)
        {
        }

        #endregion

        #region IVideoWrapper

        public void Connect()
        {
            m_coroutineQueue.Enqueue(ConnectRoutine());
        }

        public void LoadVideo(string _alias)
        {
            m_coroutineQueue.Enqueue(LoadVideoRoutine(_alias));
        }

        public void ShowVideo(string _alias)
        {
            m_coroutineQueue.Enqueue(ShowVideoRoutine(_alias));
        }

        #endregion

        #region Routines

        private IEnumerator ConnectRoutine()
        {
            yield return null;

            m_isConnected = true;
            ConnectResult.SafeInvoke(this, new ResultEventArgs(true));
        }

        private IEnumerator LoadVideoRoutine(string _alias)
        {
            yield return null;

            if (m_isConnected)
            {
                m_loadedAliases.Add(_alias);
            }
            VideoLoadResult.SafeInvoke(this, new ActionResultEventArgs(_alias, m_isConnected));
        }

        private IEnumerator ShowVideoRoutine(string _alias)
        {
            yield return null;

            bool success = m_loadedAliases.Remove(_alias);
            VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(_alias, success));
        }

        #endregion
    }
}
