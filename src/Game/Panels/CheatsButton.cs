/*
 * Opens the cheats panel, sliding in from the middle right, when OnShowCheatsButtonClick is wired
 * to the required Button.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Types;

namespace Game.Panels
{
    [RequireComponent(typeof(Button))]
    public sealed class CheatsButton : AComponent
    {
        public void OnShowCheatsButtonClick()
        {
            UIServiceProvider.DoShowPanel<CheatsPanel>(EShowAnimation.SlideFromMiddleRight, true);
        }
    }
}
