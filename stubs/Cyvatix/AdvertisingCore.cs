// Stand-in for the Cyvatix plugin library's AdvertisingCore module: AdvertisingManager over registered video wrappers; no ad network.
using System;
using System.Collections.Generic;
using Cyvatix.Core;

namespace Cyvatix.AdvertisingCore
{
    /// <summary>
    /// A rewarded video back end: connects (IConnection), then loads and shows videos by alias and
    /// reports each result, at once or later, with the alias.
    /// </summary>
    public interface IVideoWrapper : IConnection
    {
        event EventHandler<ActionResultEventArgs> VideoLoadResult;

        event EventHandler<ActionResultEventArgs> VideoShowResult;

        void LoadVideo(string _alias);

        void ShowVideo(string _alias);
    }

    public sealed class ConnectionResult
    {
        public ConnectionResult(bool _videoConnected)
        {
            VideoConnected = _videoConnected;
        }

        /// <summary>
        /// True when at least one video wrapper connected.
        /// </summary>
        public bool VideoConnected { get; }
    }

    public class ConnectionResultEventArgs : EventArgs
    {
        public ConnectionResultEventArgs(ConnectionResult _result)
        {
            Result = _result;
        }

        public ConnectionResult Result { get; }
    }

    public enum LoadingResult
    {
        Success,
        Fail,
    }

    public class LoadingResultEventArgs : EventArgs
    {
        public LoadingResultEventArgs(string _alias, LoadingResult _result)
        {
            Alias = _alias;
            Result = _result;
        }

        public string Alias { get; }

        public LoadingResult Result { get; }
    }

    /// <summary>
    /// Keeps the registered video wrappers and uses those named in the priority list, in its order:
    /// connects them all, loads a video from the first connected one that has it, and shows it
    /// through the wrapper that loaded it.
    /// </summary>
    public class AdvertisingManager
    {
        #region Events

        public event EventHandler<ConnectionResultEventArgs> ConnectResult;

        public event EventHandler<LoadingResultEventArgs> VideoLoadResult;

        public event EventHandler<ActionResultEventArgs> VideoShowResult;

        #endregion

        #region Static properties

        public static AdvertisingManager Instance
        {
            get { return Singleton<AdvertisingManager>.Instance; }
        }

        #endregion

        #region Fields

        private readonly List<IVideoWrapper> m_registerVideos = new List<IVideoWrapper>();
        private readonly List<IVideoWrapper> m_connectVideos = new List<IVideoWrapper>();
        private readonly Dictionary<string, IVideoWrapper> m_loadedVideos = new Dictionary<string, IVideoWrapper>();

        private string[] m_videoPriority = new string[0];

        private int m_pendingConnections;

        #endregion

        #region Public methods

        /// <summary>
        /// A second wrapper of the same class is not registered.
        /// </summary>
        public void RegisterVideo(IVideoWrapper _video)
        {
            if (!m_registerVideos.Exists(x => x.GetType().Name == _video.GetType().Name))
            {
                m_registerVideos.Add(_video);
            }
        }

        /// <summary>
        /// Class names of the video wrappers to use, the first tried first.
        /// </summary>
        public void SetVideoPriority(string[] _videoSequence)
        {
            m_videoPriority = _videoSequence;
        }

        /// <summary>
        /// Connects every prioritized wrapper; ConnectResult follows once all of them have reported.
        /// </summary>
        public void Connect()
        {
            m_connectVideos.Clear();
            m_loadedVideos.Clear();

            var videos = GetPrioritizedVideos();
            m_pendingConnections = videos.Count;

            if (videos.Count == 0)
            {
                ConnectResult.SafeInvoke(this, new ConnectionResultEventArgs(new ConnectionResult(false)));
                return;
            }

            foreach (var video in videos)
            {
                video.ConnectResult += OnVideoConnectResult;
                video.Connect();
            }
        }

        public void LoadVideo(string _alias)
        {
            LoadVideo(_alias, 0);
        }

        /// <summary>
        /// An alias is shown once; it has to be loaded again before the next show.
        /// </summary>
        public void ShowVideo(string _alias)
        {
            IVideoWrapper video;
            if (!m_loadedVideos.TryGetValue(_alias, out video))
            {
                VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(_alias, false));
                return;
            }

            m_loadedVideos.Remove(_alias);

            EventHandler<ActionResultEventArgs> handler = null;
            handler = (_sender, _e) =>
            {
                if (_e.Alias != _alias) return;

                video.VideoShowResult -= handler;
                VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(_alias, _e.Success));
            };
            video.VideoShowResult += handler;
            video.ShowVideo(_alias);
        }

        #endregion

        #region Private methods

        private List<IVideoWrapper> GetPrioritizedVideos()
        {
            var videos = new List<IVideoWrapper>();
            foreach (var name in m_videoPriority)
            {
                var video = m_registerVideos.Find(x => x.GetType().Name == name);
                if (video != null) videos.Add(video);
            }

            return videos;
        }

        /// <summary>
        /// Tries the connected wrappers from _index on, in priority order, until one loads the alias.
        /// </summary>
        private void LoadVideo(string _alias, int _index)
        {
            var videos = GetPrioritizedVideos().FindAll(x => m_connectVideos.Contains(x));
            if (_index >= videos.Count)
            {
                VideoLoadResult.SafeInvoke(this, new LoadingResultEventArgs(_alias, LoadingResult.Fail));
                return;
            }

            var video = videos[_index];
            EventHandler<ActionResultEventArgs> handler = null;
            handler = (_sender, _e) =>
            {
                if (_e.Alias != _alias) return;

                video.VideoLoadResult -= handler;
                if (_e.Success)
                {
                    m_loadedVideos[_alias] = video;
                    VideoLoadResult.SafeInvoke(this, new LoadingResultEventArgs(_alias, LoadingResult.Success));
                }
                else
                {
                    LoadVideo(_alias, _index + 1);
                }
            };
            video.VideoLoadResult += handler;
            video.LoadVideo(_alias);
        }

        #endregion

        #region Event handlers

        private void OnVideoConnectResult(object _sender, ResultEventArgs _e)
        {
            var video = (IVideoWrapper)_sender;
            video.ConnectResult -= OnVideoConnectResult;

            if (_e.Success && !m_connectVideos.Contains(video))
            {
                m_connectVideos.Add(video);
            }

            if (--m_pendingConnections == 0)
            {
                ConnectResult.SafeInvoke(this, new ConnectionResultEventArgs(new ConnectionResult(m_connectVideos.Count > 0)));
            }
        }

        #endregion
    }
}
