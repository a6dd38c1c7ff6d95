// Stand-in for the Cyvatix plugin library's UnityAdsWrapper module: its settings asset, the only part its callers use.
using UnityEngine;

namespace Cyvatix.UnityAdsWrapper
{
    /// <summary>
    /// Settings asset of the wrapper.
    /// </summary>
    public class UnityAdsSettings : ScriptableObject
    {
    }
}
