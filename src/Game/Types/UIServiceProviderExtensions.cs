/*
 * Extension methods on IUIServiceProvider that open the lives shop, map and message panels. Each
 * one forwards unchanged to the UIServiceProviderUtility method of the same name, which does the
 * panel setup. Each returns that method's YieldInstruction for a coroutine to wait on.
 */
namespace Game.Types {
  using System;

  using Game.Panels;
  using Game.Services;

  using UnityEngine;

  public static class UIServiceProviderExtensions {
    /// <summary>
    /// _isModal defaults to true. The utility passes its negation on to DoShowPanel.
    /// </summary>
    public static YieldInstruction DoShowLivesShopPanel(this IUIServiceProvider _instance,
                                                        bool _isModal = true) {
      return UIServiceProviderUtility.DoShowLivesShopPanel(_instance, _isModal);
    }

    public static YieldInstruction DoShowMapPanel(this IUIServiceProvider _instance,
                                                        LivesManager _livesManager) {
      return UIServiceProviderUtility.DoShowMapPanel(_instance, _livesManager);
    }

    /// <summary>
    /// This overload leaves only the OK button enabled on the message panel, and wires the callback
    /// to it.
    /// </summary>
    public static YieldInstruction DoShowMessagePanel(this IUIServiceProvider _instance,
                                                      string _header,
                                                      string _message,
                                                      Action _onOkButtonClickCallback) {
      return UIServiceProviderUtility.DoShowMessagePanel(_instance, _header, _message, _onOkButtonClickCallback);
    }

    /// <summary>
    /// This overload enables confirm and cancel instead of OK, mapping yes to confirm and no to
    /// cancel.
    /// </summary>
    public static YieldInstruction DoShowMessagePanel(this IUIServiceProvider _instance,
                                                      string _header,
                                                      string _message,
                                                      Action _onYesButtonClickCallback,
                                                      Action _onNoButtonClickCallback) {
      return UIServiceProviderUtility.DoShowMessagePanel(_instance, _header, _message, _onYesButtonClickCallback, _onNoButtonClickCallback);
    }

  }
}
