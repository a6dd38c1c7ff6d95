/*
 * Each fade panel adds itself to the content service's pool on Awake, where other panels fetch it.
 */
using Game.Events;
using Game.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Framework.Events;

namespace Game.Panels
{
    public class FadePanel : Panel
    {
        private void Awake()
        {
            ContentServiceProvider.SetFadePanelInPool(this);
        }
    }
}
