/*
 * Sends game analytics events through Unity Analytics' CustomEvent. LogEvent does no sending
 * itself: it wraps the event in a coroutine and enqueues it on the wrapper's own CoroutineQueue.
 * The coroutine checks the event, copies its parameters and reports success or failure through the
 * optional callback. The settings passed to the constructor must not be null.
 */
namespace Cyvatix.UnityAnalytics
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Analytics;

    using Cyvatix.Core;
    using Cyvatix.Tools;
    using Cyvatix.AnalyticsCore;

    using Game.Data;

    public class UnityAnalyticsWrapper : IAnalytics
    {
        #region Fields

        private UnityAnalyticsSettings m_settings;
        /// <summary>
        /// Each wrapper owns its own queue, and every LogEvent call goes through it.
        /// </summary>
        private CoroutineQueue m_coroutineQueue = new CoroutineQueue();

        #endregion Fields

        #region Constructors

        public UnityAnalyticsWrapper(UnityAnalyticsSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings", "Параметр 'settings' равен 'null'.");
            }
            m_settings = settings;
        }

        #endregion Constructors

        #region Methods

        #region IAnalytics

        public void LogEvent(IAnalyticsData data, Action<bool> onResult = null)
        {
            m_coroutineQueue.Enqueue(LogEventRoutine(data, onResult));
        }
        #endregion IAnalytics

        /// <summary>
        /// Each failure path logs an error, reports false and stops before anything is sent; only
        /// AnalyticsResult.Ok from CustomEvent reports true.
        /// </summary>
        private IEnumerator LogEventRoutine(IAnalyticsData data, Action<bool> onResult = null)
        {
            var eventName = data.EventName;
            if (string.IsNullOrEmpty(eventName))
            {
                Debug.LogErrorFormat("Значение параметра 'EventName' содержит ошибку.");
                onResult.SafeInvoke<bool>(false);
                yield break;
            }

            var eventParameters = data.EventDataDictionary;
            if (eventParameters == null)
            {
                Debug.LogErrorFormat("Значение параметра 'parameters' равно 'null'.");
                onResult.SafeInvoke(false);
                yield break;
            }

            var name = data.EventName;
            // Parameters are copied into a fresh Dictionary<string, object>, the type CustomEvent
            // accepts, whatever collection EventDataDictionary is.
            var dictionary = new Dictionary<string, object>();
            foreach (var pair in eventParameters)
            {
                dictionary.Add(pair.Key, pair.Value);
            }

            var result = Analytics.CustomEvent(name, dictionary);
            if (result != AnalyticsResult.Ok)
            {
                Debug.LogErrorFormat("Отправка события не выполнена. Результат: {0}", result);
                onResult.SafeInvoke<bool>(false);
                yield break;
            }

            onResult.SafeInvoke<bool>(true);
        }
        #endregion Methods
    }
}
