/*
 * Asset-menu ScriptableObject holding one serialized LogFormat string; UnityAnalyticsWrapper
 * requires an instance of it.
 */
namespace Cyvatix.UnityAnalytics
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "UnityAnalyticsSettings", menuName = "Cyvatix/UnityAnalyticsSettings")]
    public class UnityAnalyticsSettings : ScriptableObject
    {
        [SerializeField]
        public string LogFormat;
    }
}
