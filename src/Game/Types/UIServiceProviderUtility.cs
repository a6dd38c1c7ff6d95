/*
 * Opens game panels through IUIServiceProvider.DoShowPanel with a chosen show animation and
 * returns the instruction DoShowPanel gives back. The message-panel overloads take the panel from
 * DoShowPanel's out parameter. Right after the call they set its header, description, enabled
 * buttons and callbacks, so they depend on that panel being non-null on return. The lives shop
 * call shows a fade panel first and does not wait on it.
 */
namespace Game.Types {
  using System;

  using Game.Panels;
  using Game.Services;

  using UnityEngine;

  public static class UIServiceProviderUtility {
    public static YieldInstruction DoShowLivesShopPanel(IUIServiceProvider _uiServiceProvider,
                                                        bool _isModal) {
      // The fade panel's instruction is discarded, so the shop panel is requested without waiting
      // for the fade to finish.
      _uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);

      LivesShopPanel panel = null;
      // The flag passed is !_isModal: a modal shop passes false and a non-modal one passes true.
      // The fade, map and message panels pass true in the same position.
      YieldInstruction result = _uiServiceProvider.DoShowPanel<LivesShopPanel>(EShowAnimation.SlideFromTopCenter, !_isModal, out panel);

      return result;
    }

    public static YieldInstruction DoShowMapPanel(IUIServiceProvider _uiServiceProvider,
                                                        LivesManager _livesManager) {
      MapPanel panel = null;
      YieldInstruction result = _uiServiceProvider.DoShowPanel<MapPanel>(EShowAnimation.None, true, out panel);

      return result;
    }

    public static YieldInstruction DoShowMessagePanel(IUIServiceProvider _uiServiceProvider,
                                                      string _header,
                                                      string _message,
                                                      Action _onOkButtonClickCallback) {
      MessagePanel panel = null;
      YieldInstruction result = _uiServiceProvider.DoShowPanel<MessagePanel>(EShowAnimation.SlideFromMiddleRight, true, out panel);

      panel.HeaderText = _header;
      panel.DescriptionText = _message;

      // Only OK is enabled and only OnOkButtonClickCallback is set, so the panel offers a single
      // choice.
      panel.CancelButtonEnabled = false;
      panel.ConfirmButtonEnabled = false;
      panel.OkButtonEnabled = true;

      panel.OnOkButtonClickCallback = _onOkButtonClickCallback;

      return result;
    }

    public static YieldInstruction DoShowMessagePanel(IUIServiceProvider _uiServiceProvider,
                                                      string _header,
                                                      string _message,
                                                      Action _onYesButtonClickCallback,
                                                      Action _onNoButtonClickCallback) {
      MessagePanel panel = null;
      YieldInstruction result = _uiServiceProvider.DoShowPanel<MessagePanel>(EShowAnimation.SlideFromMiddleRight, true, out panel);

      panel.HeaderText = _header;
      panel.DescriptionText = _message;

      // Confirm and cancel are enabled and OK is disabled. Yes is wired to confirm and no to
      // cancel.
      panel.CancelButtonEnabled = true;
      panel.ConfirmButtonEnabled = true;
      panel.OkButtonEnabled = false;

      panel.OnCancelButtonClickCallback = _onNoButtonClickCallback;
      panel.OnConfirmButtonClickCallback = _onYesButtonClickCallback;

      return result;
    }

  }
}
