/*
 * Abstract ScriptableObject base for game data assets such as AssetInfoList.
 */
using UnityEngine;

namespace Game
{
    public abstract class AScriptableObject : ScriptableObject
    {
        protected AScriptableObject() { }
    }

}
