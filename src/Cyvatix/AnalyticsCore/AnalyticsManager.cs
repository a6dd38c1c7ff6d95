/*
 * Connects each registered analytics backend in turn and then forwards logged events to the ones
 * that connected. Register adds a backend unless one with the same runtime type name is already in
 * the list. Connect resets the progress index and the connected list, then ConnectionProcess walks
 * the registered list. A backend that implements IConnection is started and the walk pauses until
 * OnConnectResult resumes it; any other backend counts as connected at once. When every entry has
 * been tried, ConnectResult reports whether at least one connected, and LogEvent does nothing
 * before Connect has run.
 */
using System;
using System.Collections.Generic;

namespace Cyvatix.AnalyticsCore
{
    using Cyvatix.Core;

    public class AnalyticsManager
    {
        #region Events

        public event EventHandler<ResultEventArgs> ConnectResult;

        #endregion


        #region Static properties

        public static AnalyticsManager Instance
        {
            get { return Singleton<AnalyticsManager>.Instance; }
        }

        #endregion


        #region Properties

        public bool HasConnect
        {
            get
            {
                // False before the first Connect, while the list is still null, and when no
                // backend connected.
                if (m_connectAnalytics == null || m_connectAnalytics.Count <= 0)
                    return false;

                return true;
            }
        }

        #endregion


        #region Fields

        /// <summary>
        /// Position in m_registerAnalytics of the backend being connected. ConnectionProcess and
        /// OnConnectResult share it and are the only places that advance it.
        /// </summary>
        private int m_connectionIndex;

        /// <summary>
        /// Null until Connect; each Connect replaces it, so backends connected by an earlier
        /// Connect are dropped.
        /// </summary>
        private List<IAnalytics> m_connectAnalytics;
        private List<IAnalytics> m_registerAnalytics = new List<IAnalytics>();

        #endregion


        #region Private methods

        private void ConnectionProcess()
        {
            // Ends the walk once every registered entry has been tried. With 2 registered backends
            // the walk ends when the index reaches 2.
            if (m_connectionIndex >= m_registerAnalytics.Count)
            {
                if (m_connectAnalytics.Count <= 0)
                {
                    this.ConnectResult.SafeInvoke(this, new ResultEventArgs(false));
                    UnityEngine.Debug.LogWarning("Не удалось подключить аналитику.");
                }
                else
                {
                    this.ConnectResult.SafeInvoke(this, new ResultEventArgs(true));
                }

                return;
            }

            var analytics = this.m_registerAnalytics[m_connectionIndex];

            var connection = analytics as IConnection;

            if (connection != null)
            {
                // The handler is attached before Connect, so a result raised during the Connect
                // call itself is still caught.
                connection.ConnectResult += OnConnectResult;
                connection.Connect();
            }
            else
            {
                if (!m_connectAnalytics.Contains(analytics))
                {
                    m_connectAnalytics.Add(analytics);
                }

                ++m_connectionIndex;

                // Recurses straight to the next entry, so consecutive backends without IConnection
                // are handled in one call chain.
                this.ConnectionProcess();
            }
        }

        #endregion

        // === PRIVATE METHODS ==========================================================


        #region Public methods

        public void Connect()
        {
            this.m_connectionIndex = 0;

            this.m_connectAnalytics = new List<IAnalytics>();

            if (this.m_registerAnalytics.Count > 0)
            {
                ConnectionProcess();
            }
            else
            {
                this.ConnectResult.SafeInvoke(this, new ResultEventArgs(false));
                UnityEngine.Debug.LogWarning("Нет зарегистрированной аналитики.");
            }
        }


        public void Register(IAnalytics analytics)
        {
            // НЕ добавлять в список аналитики с таким же именем

            bool FindAnalytics(IAnalytics item)
                => item.GetType().Name == analytics.GetType().Name;

            // Matching uses the short type name only, so a second instance of the same class is
            // ignored and the first registration stays.
            Predicate<IAnalytics> predicate = FindAnalytics;

            if (!m_registerAnalytics.Exists(predicate))
            {
                m_registerAnalytics.Add(analytics);
            }
        }


        public void LogEvent(Game.Data.IAnalyticsData data)
        {
            // Before Connect the list is null and the event is dropped.
            if (m_connectAnalytics != null)
            {
                if (m_connectAnalytics.Count > 0)
                {
                    foreach (var analytics in m_connectAnalytics)
                    {
                        analytics.LogEvent(data, LogEventResult);
                    }
                }
            }
        }
        #endregion

        // === Public methods ============================================================


        #region Event handlers

        void OnConnectResult(object sender, ResultEventArgs e)
        {
            var connection = sender as IConnection;

            if (connection == null)
            {
                // The sender must implement both IConnection and IAnalytics; either check failing
                // throws and stops the walk.
                throw new TypeNotExpectedException(string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IConnection).FullName, sender.GetType().FullName));
            }

            // Detached first, so a later result from the same backend cannot advance the index a
            // second time.
            connection.ConnectResult -= OnConnectResult;

            var analytics = sender as IAnalytics;

            if (analytics == null)
            {
                throw new TypeNotExpectedException(string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IAnalytics).FullName, sender.GetType().FullName));
            }

            if (e.Success && !m_connectAnalytics.Contains(analytics))
            {
                m_connectAnalytics.Add(analytics);
            }

            // The index advances on failure too, so one failing backend does not block the ones
            // after it.
            ++m_connectionIndex;

            this.ConnectionProcess();
        }


        /// <summary>
        /// Called by each backend after a send; the result value is not used.
        /// </summary>
        void LogEventResult(bool result)
        {
            UnityEngine.Debug.Log("Выполнена отправка аналитического события");
        }
        #endregion

        // === Event handlers ============================================================
    }

}
