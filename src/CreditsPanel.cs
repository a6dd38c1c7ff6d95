/*
 * Closes the credits panel when a click lands outside its rect. OnEnable subscribes the close
 * handler to the OutClickReaction, and the handler then unsubscribes itself, lowers the shared
 * rect layer counter, hides any pooled fade panel, and slides this panel out toward the bottom.
 */
using Framework.Events;
using Game.Events;
using Game.Services;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Game.Panels;

public class CreditsPanel : Panel
{
    #region Fields

    [SerializeField]
    private OutClickReaction m_outClickObj;

    #endregion Fields

    #region Properties

    private OutClickReaction OutClickObject
    {
        get { return m_outClickObj; }
    }

    #endregion Properties

    #region MonoBehaviour

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OutClickObject.OnClickOutRect += OnCloseButtonClick;
    }

    #endregion MonoBehaviour

    #region Callbacks

    /// <summary>
    /// The handler removes itself before hiding, so a second outside click during the slide-out
    /// does not decrement the layer counter again.
    /// </summary>
    public void OnCloseButtonClick()
    {
        --GlobalSettings.CurentRectLayer;
        OutClickObject.OnClickOutRect -= OnCloseButtonClick;
        DoHideCreditPanel();
    }
    #endregion

    #region Methods

    private YieldInstruction DoHideCreditPanel()
    {
        FadePanel panel;
        if (ContentServiceProvider.TryGetFadePanel(out panel))
        {
            UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, panel);
        }

        return UIServiceProvider.DoHidePanel<CreditsPanel>(EHideAnimation.SlideToBottomCenter);
    }

    #endregion Methods
    
}
