/*
 * Handles what the payment screen does when closing or fiscalizing an order fails, and where it
 * goes after a payment succeeds. When a close fails, the order is put back into the shared order
 * lists and the model is refreshed. For a synchronous payment the user is offered a rollback of
 * the leftover payment items and a new payment attempt; for an asynchronous one the user is
 * offered a jump to the problem order. Helpers clear or rebuild the VAT invoice parameters and
 * per-guest organization details after such a rollback. Navigation picks the cash page for
 * multi-order or split payments, and otherwise the delivery screen, the previous screen or a
 * screen chosen by the routine.
 */
namespace IxteMex.Controllers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using log4net;

  using Brarovo.CashServer.Services.Config;
  using Brarovo.CashServer.Services.Core;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.Deliveries;
  using Brarovo.CashServer.Services.Data.LockInfo;
  using Brarovo.CashServer.Services.Data.Orders;
  using Brarovo.CashServer.Services.Exceptions;
  using Brarovo.CashServer.Services.EntityBuilders.Orders;
  using Brarovo.CashServer.Services.Extensions;
  using Brarovo.Common;
  using Brarovo.Data;
  using Brarovo.Framework.Common;
  using Brarovo.Framework.PriceModifications.Extensions;
  using IxteMex.Api;
  using IxteMex.Api.Attributes;
  using IxteMex.Controllers.Core;
  using IxteMex.Controllers.Core.Interfaces;
  using IxteMex.Controllers.Interfaces;
  using IxteMex.Localization.Resources;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
  using Brarovo.CashServer.Services;
  using ActionAfterPaymentType = Brarovo.CashServer.Services.Core.ActionAfterPaymentType;


  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

  internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController
  {
    /// <summary>
    /// Sets orderClosing to false and orderPaymentFailed to true before any branch, so both flags
    /// hold even on the early returns below.
    /// </summary>
    private void OnOrderCloseError(IBaseOrderEntity baseOrder, ILockedObjectsToken token, Exception ex, IUser currentUser, bool isSyncPayment)
    {
      // The method touches the model and shows dialogs, so it must run on the UI thread.
      UiDispatcher.VerifyAccess();
      this.orderClosing = false;
      orderPaymentFailed = true;
      
      // A deleted order cannot be retried, so it is dropped from the opened orders and the screen
      // navigates away before the error is shown.
      if (baseOrder.Status == OrderStatus.DELETED)
      {
        ModelFactory.AllOrders.RemoveOpenedOrder(baseOrder.Id);
        NavigateToAfterPaymentPage(this.model, CanNavigateFrom(currentUser), token);
        MessageBox.ShowOk(ex.Message, PaymentPageLocalResources.OrderPaymentFailed);
        return;
      }

      // If the order was already moved to the closed orders, it is taken out of them and added
      // again through AddOrUpdateOrder with its current state.
      if (ModelFactory.AllOrders.ClosedOrdersContainsId(baseOrder.Id))
      {
        ModelFactory.AllOrders.RemoveClosedOrder(baseOrder.Id);
        ModelFactory.AllOrders.AddOrUpdateOrder(baseOrder);
      }

      ModelUpdate(baseOrder);

      // Collects the payment items the failed attempt may have left: any kind except MoneyCard,
      // Change and DisplayChange, with item status New or Processed.
      var paymentItemsToDelete = model.PaymentItems
        .Where(p => p.Kind.NotIn(PaymentKind.MoneyCard, PaymentKind.Change, PaymentKind.DisplayChange))
        .Select(p => p.Item)
        .Where(item => item.Status.In(PaymentItemStatus.New, PaymentItemStatus.Processed)).ToList();
      if (isSyncPayment)
      {
        // Keeps an order that is still open selected in the order list.
        if (baseOrder.Status.IsOpenStatus())
        {
          ModelFactory.AllOrders.SelectedOrderInfo = ModelFactory.AllOrders.AddOrUpdateOrder(baseOrder);
        }
        // A silent exception shows no message; only the per-guest organization details are
        // cleared.
        if (ex is SilentBrarovoException)
        {
          ResetDetailedOrganizationDetails();
          return;
        }

        // A processor decline always leads to the repeat prompt. Otherwise the prompt appears only
        // if some item was already Processed. Example: one New item and a generic exception give
        // zero processed and one unprocessed item, so details are reset and only the error is
        // shown.
        var isProcessingDeclined = ex is PaymentProcessorActionFailedException;
        paymentItemsToDelete.Split(p => p.Status == PaymentItemStatus.Processed, out var processedPayments, out var notProcessedPayments);
        if (processedPayments.Count == 0 && !isProcessingDeclined)
        {
          if (notProcessedPayments.Count > 0)
          {
            ResetDetailedOrganizationDetails();
          }
          MessageBox.ShowError(ex.Message);
          return;
        }

        // On OK, unprocessed items are removed, then processed ones. The model is refreshed, the
        // VAT parameters are restored or cleared, unsaved changes are flushed, and ButtonPayClick
        // is queued on the dispatcher so the new attempt starts after this handler returns.
        if (MessageBox.ShowOkCancel(string.Format(PaymentPageLocalResources.NeedToRepeatPayment, ex.Message),
                CommonUILocalResources.Warning))
        {
          Log.WarnFormat("Repeat payment of order number {0} [{1}] requested.", baseOrder.Number, baseOrder.Id);
          notProcessedPayments.ForEach(payment => paymentOperationsController.RemovePaymentItemSync(model, payment, LockedObjectsToken));
          processedPayments.ForEach(payment => paymentOperationsController.RemovePaymentItemSync(model, payment, LockedObjectsToken));
          ModelUpdate();
          // If an organization is chosen but the rollback left no order-level VAT parameters, they
          // are rebuilt; otherwise any leftover VAT parameters are cleared.
          if (model.OrganizationDetailsInfo != null && model.OrderBuilder.VatInvoiceParameters == null)
          {
            RestoreOrderVatInvoiceParametersAfterRollback();
          }
          else
          {
            ResetVatInvoiceParametersIfNeed();
          }
          model.DelayedSaver.FlushUnsavedChanges();
          UiDispatcher.ExecuteAsync(ButtonPayClick);
          return;
        }
        // The user declined the repeat: the payment items stay as they are, and only the invoice
        // details are reset or restored.
        Log.WarnFormat("Repeat payment of order number {0} [{1}] not requested.", baseOrder.Number, baseOrder.Id);
        ResetDetailedOrganizationDetails();
        if (model.OrganizationDetailsInfo != null && model.OrderBuilder.VatInvoiceParameters == null)
        {
          RestoreOrderVatInvoiceParametersAfterRollback();
        }
      }
      else
      {
        // Asynchronous failure: the user may no longer be on this order, so the details are reset
        // first and the prompt names the problem order.
        ResetDetailedOrganizationDetails();
        if (Services.CurrentUser.ActiveSession != null)
        {
          // A silent exception has no useful text, so a generic failure message is used; either
          // way the question about going to the problem order is appended.
          var message = string.Join(Environment.NewLine, ex is SilentBrarovoException ? PaymentPageLocalResources.PaymentFailedWhileClosingOrder : ex.Message,
              PaymentPageLocalResources.GoToProblemOrder);
          if (MessageBox.ShowYesNo(message, PaymentPageLocalResources.OrderPaymentFailed))
          {
            // SingleOrDefault gives null when the order is no longer open and throws if two opened
            // entries share the id.
            var problemOrderInfo = ModelFactory.AllOrders.OpenedOrders.SingleOrDefault(item => item.Id == baseOrder.Id);
            if (problemOrderInfo == null)
            {
              MessageBox.ShowError(PaymentPageLocalResources.ErrorOrderDoesnotExist);
              return;
            }
            ModelFactory.AllOrders.SelectedOrderInfo = problemOrderInfo;
            // Opens the problem order's cash page with the current builder, delivery data,
            // organization details and the per-guest split details.
            ViewManager.TryNavigateToCashPageOrBackSafe(model.OrderBuilder, true, true, false, token, model.DeliveryAdditionalPaymentData, 
              model.OrganizationDetailsInfo, GetOrganizationDetailsInfoSplitByGuests(model.CurrentSplitInfo));
            return;
          }
          // When the user declines, the screen leaves payment only if it still shows the failed
          // order.
          if (ViewManager.CurrentScreenCategory == ScreenCategory.Payment && ModelFactory.AllOrders.SelectedOrderInfo?.Id == baseOrder.Id)
          {
            NavigateToAfterPaymentPage(this.model, CanNavigateFrom(currentUser), token);
          }
        }
      }
    }

    /// <summary>
    /// Fiscalization failure only refreshes the model from the order and shows the message; flags
    /// and navigation are left untouched.
    /// </summary>
    private void OnOrderFiscalizationError(IBaseOrderEntity baseOrder, Exception ex)
    {
      UiDispatcher.VerifyAccess();
      ModelUpdate(baseOrder);
      MessageBox.ShowError(ex.Message);
    }

    /// <summary>
    /// Does nothing unless organization details are set and the order-level parameters are null.
    /// With detailed printing, the parameters are built without a document number. Otherwise the
    /// VAT invoice service supplies the document number and print time for the cafe session of the
    /// order's cash register.
    /// </summary>
    private void RestoreOrderVatInvoiceParametersAfterRollback()
    {
      if (model.OrganizationDetailsInfo == null)
      {
        return;
      }

      if (model.OrderBuilder.VatInvoiceParameters != null)
      {
        return;
      }

      var cashRegister = model.GetCashRegisterFor(model.Order.Id);
      var currentCafeSession = Services.CafeSessions[cashRegister];
      if (Services.VatInvoice.IsNeedPrintDetailedVatInvoice)
      {
        var singleVatInvoiceParameters = new VatInvoiceParameters(model.Order,
            model.OrganizationDetailsInfo.CustomerId,
            model.Order.Number.ToString(),
            true,
            currentCafeSession.CashRegisterSerial,
            true,
            isSplitVat: model.IsSplitVat,
            model.PaCompanyDetails);
        
        SetCurrentVatInvoiceParameters(singleVatInvoiceParameters);
      }
      else
      {
        var (documentNumber, vatInvoicePrintTime) = Services.VatInvoice.GetDocumentNumberAndTime(
            model.Order.Number, currentCafeSession);
        SetCurrentVatInvoiceParameters(new VatInvoiceParameters(model.Order,
            model.OrganizationDetailsInfo.CustomerId,
            model.Order.Number.ToString(),
            documentNumber,
            vatInvoicePrintTime,
            true,
            currentCafeSession.CashRegisterSerial,
            false));
      }
    }

    private void ResetDetailedOrganizationDetails()
    {
      // As TryResetDetailedOrganizationDetails for every split guest, without asking: the failed
      // payment was already reported.
      if (model.CurrentSplitInfo == null)
        return;
      // Clears each split item's organization details and marks its e-invoice cheque for printing,
      // then drops all detailed VAT parameters. Nothing happens when there is no split info.
      foreach (var item in model.CurrentSplitInfo.Items)
      {
        item.OrganizationDetailsInfo = null;
        item.IsNeedPrintEInvoiceCheque = true;
      }
      model.OrderBuilder.DetailedVatInvoiceParameters = null;
    }

    /// <summary>
    /// Returns false only when the user cancels. It returns true when nothing needs a reset or the
    /// reset is done. It throws when there is no split info. Split items with organization details
    /// are reset, except those whose guest is in excludedGuests.
    /// </summary>
    private bool TryResetDetailedOrganizationDetails(IReadOnlyCollection<IBaseOrderGuest> excludedGuests)
    {
      if (model.CurrentSplitInfo == null)
      {
        throw new InvalidOperationException("CurrentSplitInfo must be not null.");
      }

      var itemsToReset = model.CurrentSplitInfo.Items
        .Where(x => x.OrganizationDetailsInfo != null && !excludedGuests.Contains(x.Guest))
        .ToList();

      if (!itemsToReset.Any())
      {
        return true;
      }

      // One guest uses the single-guest format. Several guests are each quoted and joined with ",
      // " into the plural format.
      var formattedGuestsNamesSb = itemsToReset.Count == 1 ? 
          string.Format(PaymentPageLocalResources.EInvoiceDeletionSplitPaymentByDishChangeGuestFormat, itemsToReset.Single().Guest.Name) : 
          string.Format(PaymentPageLocalResources.EInvoiceDeletionSplitPaymentByDishChangeGuestsFormat, 
            string.Join(", ", itemsToReset.Select(x => string.Format(CommonUILocalResources.QuotesFormat, x.Guest.Name))));

      if (!ViewManager.MessageBox.ShowOkCancel(
              formattedGuestsNamesSb,
              CommonUILocalResources.Warning))
      {
        return false;
      }

      // Walks the split items again and keeps those in itemsToReset, changing the items in place.
      foreach (var itemToResetInfo in model.CurrentSplitInfo.Items.Where(itemsToReset.Contains))
      {
        itemToResetInfo.OrganizationDetailsInfo = null;
        itemToResetInfo.IsNeedPrintEInvoiceCheque = true;
      }

      // Removes the entries keyed by the reset guests' ids. An emptied collection becomes null, so
      // null is the only form of "no detailed parameters".
      if (model.OrderBuilder.DetailedVatInvoiceParameters != null)
      {
        model.OrderBuilder.DetailedVatInvoiceParameters.RemoveRange(itemsToReset.Select(x => x.Guest.Id));
        if (!model.OrderBuilder.DetailedVatInvoiceParameters.Any())
        {
          model.OrderBuilder.DetailedVatInvoiceParameters = null;
        }
      }

      return true;
    }

    /// <summary>
    /// Order-level parameters take precedence: when present, only they are cleared. Otherwise
    /// detailed parameters are pruned to guests that have DetailedVatInvoiceInfo. Example:
    /// parameters for guests A and B with info only for A leaves only A. Every path that changes
    /// something saves.
    /// </summary>
    private void ResetVatInvoiceParametersIfNeed()
    {
      var orderBuilder = model.OrderBuilder;
      if (orderBuilder.VatInvoiceParameters != null)
      {
        orderBuilder.VatInvoiceParameters = null;
        model.Save(LockedObjectsToken);
        return;
      }

      if (orderBuilder.DetailedVatInvoiceParameters == null)
      {
        return;
      }

      if (orderBuilder.DetailedVatInvoiceInfo == null)
      {
        orderBuilder.DetailedVatInvoiceParameters = null;
        model.Save(LockedObjectsToken);
        return;
      }

      // ToList snapshots the keys so the collection is not enumerated while RemoveRange changes
      // it.
      orderBuilder.DetailedVatInvoiceParameters.RemoveRange(orderBuilder.DetailedVatInvoiceParameters.Keys
          .ToList()
          .Except(orderBuilder.DetailedVatInvoiceInfo.Keys));
      if (!orderBuilder.DetailedVatInvoiceParameters.Any())
      {
        orderBuilder.DetailedVatInvoiceParameters = null;
      }
      model.Save(LockedObjectsToken);
    }

    /// <summary>
    /// Removes one guest's detailed parameters and turns an emptied collection into null. It saves
    /// even when nothing was removed.
    /// </summary>
    private void DeleteVatInvoiceParametersIfNeed(Guid guestId)
    {
      model.OrderBuilder.DetailedVatInvoiceParameters?.Remove(guestId);
      if (model.OrderBuilder.DetailedVatInvoiceParameters?.Count == 0)
      {
        model.OrderBuilder.DetailedVatInvoiceParameters = null;
      }
      model.Save(LockedObjectsToken);
    }

    /// <summary>
    /// After a synchronous partial payment, the drawer question applies only when drawer checks are
    /// on and the drawer is open. The order leaves the opened list only when the screen may be
    /// left.
    /// </summary>
    private void OnSyncPaymentPartComplete()
    {
      var cashRegister = model.GetCashRegisterFor(model.Order.Id);
      var needToAskForDrawer = cashRegister.CheckCashDrawer && cashRegister.IsDrawerOpened(null);
      var canNavigateFrom = CanNavigateFrom(cashRegister, needToAskForDrawer, CurrentUser);

      if (canNavigateFrom)
      {
        ModelFactory.AllOrders.RemoveOpenedOrder(model.Order.Id);
      }

      NavigateToAfterPaymentPage(model, canNavigateFrom, LockedObjectsToken);
    }

    /// Метод, обеспечивающий переход к последующему экрану после подтверждения закрытия заказа
    /// <param name="model">Модель окна закрытия заказа.</param>
    /// <param name="canNavigateFrom">Флаг возможности навигации с экрана оплаты заказа.</param>
    /// <param name="token">Токен блокировки.</param>
    /// <param name="cancelledByPlugin">Значение, указывающее на отмену закрытия заказа плагином.</param>
    private static void NavigateToAfterPaymentPage(IPaymentScreenModel model, bool canNavigateFrom, ILockedObjectsToken token, bool cancelledByPlugin = false)
    {
      // Without a current user nothing happens, and DisableGoBack below is skipped too.
      if (CurrentUser == null)
      {
        return;
      }
      if (canNavigateFrom)
      {
        if (model.IsMultipleOrdersPayment)
        {
          // For a multi-order payment, every order except the first goes to the cash page with its
          // split info.
          var splittedOrdersInfo =
            model.Orders
              .Skip(1)
              .Select(order => Tuples.Pair(order, model.GetOrderSplitInfoFor(order.Id)));

          try
          {
            // A non-zero change expects exactly one eligible payment item that can display change;
            // its type is passed as the change payment type.
            var changePaymentType = model.ChangeSum != 0
                ? model.PaymentItems.Single(
                    pi => pi.Kind.NotIn(PaymentKind.MoneyCard, PaymentKind.Change, PaymentKind.DisplayChange) && pi.Item.CanDisplayChange()).Type
                : null;

            var result = ViewManager.TryNavigateToCashPage(new OrdersPaymentInfo(splittedOrdersInfo),
              model.ChangeSum,
              changePaymentType,
              true,
              true,
              token: token,
              deliveryAdditionalPaymentInfo: model.DeliveryAdditionalPaymentData);
            // If the cash page cannot be opened, the screen falls back to a safe back navigation.
            if (!result)
            {
              ViewManager.NavigateBackSafe();
            }
          }
          catch (BrarovoException e)
          {
            // A failed navigation shows the error and locks the UI.
            MessageBox.ShowError(e.Message);
            ViewManager.LockUI();
          }
        }
        else
        {
          // A split child payment returns to the parent order's cash page with zero change and no
          // change type.
          if (model.SplitPaymentParentOrderId != null)
          {
            var parentOrder = Services.FrontEntities.Get<IBaseOrderEntity>(model.SplitPaymentParentOrderId.Value);
            try
            {
              var result = ViewManager.TryNavigateToCashPage(
                  new OrdersPaymentInfo(
                      parentOrder,
                      new OrderSplitInfo(model.GetCashRegisterFor(model.Order.Id))),
                  0,
                  null,
                  true,
                  true,
                  token: token,
                  deliveryAdditionalPaymentInfo: model.DeliveryAdditionalPaymentData);
              if (!result)
              {
                ViewManager.NavigateBackSafe();
              }
            }
            catch (BrarovoException e)
            {
              MessageBox.ShowError(e.Message);
              ViewManager.LockUI();
            }
          }
          else
          {
            NavigateToAfterOrderClose(model, cancelledByPlugin);
          }
        }
      }

      // Runs whenever a user exists, including when leaving the screen was not allowed.
      ViewManager.DisableGoBack();
    }
    
    /// Метод, обеспечивающий переход к последующему экрану после закрытия
    /// <param name="model">Модель окна закрытия заказа.</param>
    /// <param name="cancelledByPlugin">Значение, указывающее на отмену закрытия заказа плагином.</param>
    private static void NavigateToAfterOrderClose(IPaymentScreenModel model, bool cancelledByPlugin = false)
    {
      // A delivery cancelled by a plugin reopens its edit screen with the order and its customer;
      // otherwise the deliveries list is shown.
      if (model.IsDeliveryOrder)
      {
        if (cancelledByPlugin)
        {
          var editOrder = (IDeliveryOrderEntity)model.OrderBuilder.ToBaseOrder();

          ViewManager.NavigateToDeliveryEdit(
            order: editOrder, 
            customer: editOrder.Delivery.GetCustomer());
        }
        else
        {
          ViewManager.NavigateToDeliveriesScreenView();
        }

        return;
      }

      // In previous-page mode the UI is always locked. An order without a tab name under table
      // service with the Orders start page first opens the orders view.
      if (Services.Config.ActionAfterPayment == ActionAfterPaymentType.PreviosPage)
      {
        if (model.Order.TabName == null && Services.Users.StartPage == UserStartPage.Orders &&
            Routine == CashServerRoutine.TableService)
        {
          //Если заказ подали и он записан в tab0, то переходим на экран ORDERS,как ведет себя ССА без запуска плагинов.
          ViewManager.NavigateToOrdersLastView();
        }
        ViewManager.LockUI();
        return;
      }

      // The fallback to additional operations runs only when the routine's own screen cannot be
      // opened. Any other routine throws.
      switch (Routine)
      {
        case CashServerRoutine.FastFood:
          if (!ViewManager.NavigateToOrderEditFastFood())
          {
            ViewManager.NavigateToAdditionalOperations();
          }
          break;
        case CashServerRoutine.TableService:
          if (!ViewManager.NavigateToOrdersLastView())
          {
            ViewManager.NavigateToAdditionalOperations();
          }
          break;
        default:
          throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Routine);
      }
    }
  }
}
