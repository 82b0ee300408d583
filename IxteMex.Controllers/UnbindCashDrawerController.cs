/*
 * Drives a popup that unbinds a cash drawer in two steps: counting the cash in it, then paying
 * money out. The constructor opens the drawer through the recalculate controller and subscribes to
 * two global UI events. The count handler keeps an attempt counter and the pending count info
 * between calls, so the first entry and a later one follow different paths. The payout handler
 * picks the amount, asks for permission when it is positive, runs the payout under a progress bar
 * and closes the popup.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization;
using Brarovo.Framework.Common;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using Resources = IxteMex.Localization.Resources;

namespace IxteMex.Controllers {
  /// <summary>
  /// Глобальный контроллер UnbindCashDrawerModel.
  /// </summary>
  internal sealed class UnbindCashDrawerController : PopupController {
    /// <summary>
    /// Количество попыток сверки.
    /// </summary>
    private int recalCount;
    /// <summary>
    /// Информация о незавершенной сверке
    /// </summary>
    private IUncompleteRecalculateInfo uncompleteRecalculateInfo;

    #region Public methods.

    /// <summary>
    /// Создает и инциализирует контроллер.
    /// </summary>
    /// <param name="cafeSession">местная смена для отката</param>
    /// <param name="cashDrawerHolder">Денежный ящик для отязки</param>
    /// <param name="popup">Попап</param>
    public UnbindCashDrawerController(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IPopup popup) : base(popup) {
      // Both arguments are required before the drawer is opened.
      if (cafeSession == null)
        throw new ArgumentNullException("cafeSession");
      if (cashDrawerHolder == null)
        throw new ArgumentNullException("cashDrawerHolder");

      recalCount = 0;

      // The drawer is opened here, before the handlers are attached.
      Controller.Controllers.GetRecalculate().OpenCashDrawer(cafeSession, cashDrawerHolder);

      IxteMex.Common.Ui.MvcFramework.Events.RecalculateCashDrawer += Events_RecalculateCashDrawer;
      IxteMex.Common.Ui.MvcFramework.Events.PayOutCashDrawer += Events_PayOutCashDrawer;
    }
    #endregion

    #region Private methods.
    /// <summary>
    /// Обработчик события сверки кассы.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">EventArgs</param>
    private void Events_RecalculateCashDrawer(object sender, ModelEventArgs<IUnbindCashDrawerModel> e) {
      // The entered amount is read through the UI dispatcher.
      var value = UiDispatcher.Execute(() => e.Model.RecalculateNumpadState.DecimalValue);

      // Only the first entry goes through FirstRecalculate; once the counter is above zero, a
      // later entry goes straight to finalizing with the info stored from the first call.
      if (recalCount == 0) {
        var firstRecal = Controller.Controllers.GetRecalculate().FirstRecalculate(value, e.Model.CafeSession, e.Model.CashDrawerHolder, Controller.Services.CurrentUser.ActiveSession.User);
        uncompleteRecalculateInfo = firstRecal.Second;
        // With no count info returned, the numpad is cleared and the model stays on the count
        // step.
        if (uncompleteRecalculateInfo == null) {
          e.Model.RecalculateNumpadState.Reset();
          return;
        }
        // When First is false, the counter rises and the numpad is cleared, so the next entry is
        // finalized instead of checked again.
        if (!firstRecal.First) {
          recalCount += 1;
          e.Model.RecalculateNumpadState.Reset();
          return;
        }
      }

      Controller.Controllers.GetRecalculate().FinalizeRecalculate(value, e.Model.CafeSession, e.Model.CashDrawerHolder, CurrentUser, uncompleteRecalculateInfo);
      // Reached when the first entry is accepted, or on any later entry.
      e.Model.CurrentStep = UnbindCashDrawerStep.PayOut;
    }

    /// <summary>
    /// Обработчик события списания средств.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">EventArgs</param>
    private void Events_PayOutCashDrawer(object sender, ModelEventArgs<IUnbindCashDrawerModel> e) {
      // With no payout mode chosen, the popup closes without paying out.
      if (e.Model.PayOutMode == PayOutMode.None) {
        ClosePopup(true);
        return;
      }

      // Custom mode uses the typed sum; any other mode pays out the session's calculated book cash
      // for this drawer.
      var enteredSum = e.Model.PayOutMode == PayOutMode.Custom ? UiDispatcher.Execute(() => e.Model.PayOutNumpadState.DecimalValue) : e.Model.CafeSession.GetCalculatedBookCash(e.Model.CashDrawerHolder);

      IAuthData authPayInOut = null;
      // For a zero or negative sum no permission is asked and authPayInOut stays null.
      if (enteredSum > 0) {
        authPayInOut = authPayInOut = MessageBox.ShowCheckPermission(Permission.CAN_AUTH_PAY_IN_OUT);
        if (authPayInOut == null) {
          MessageBox.ShowError(Resources.CloseCafeSessionLocalResources.EncashmentInsufficientRightsZeroSum);
          return;
        }
      }

      // A failed payout only shows an error, and the popup still closes below.
      if (!ViewManager.ExecuteWithProgressBar(changeProgressBarMessage =>
        e.Model.CafeSession.DoPayOut(authPayInOut, Controller.Services.CurrentUser.ActiveSession.User, e.Model.SelectedWaiter, enteredSum, e.Model.CashDrawerHolder.CashDrawer, ViewManager.CallerDeterminator, changeProgressBarMessage)
      , Resources.CashPageLocalResources.Step3TakingCash).Success)
        MessageBox.ShowError(Resources.CashPageLocalResources.UnableToPayOutOnSessionClose);

      ClosePopup(true);
    }
    #endregion
  }
}
