/*
 * Declares the calls that the cash server makes to extensions about screen changes, cafe session
 * reports, bill and cheque printing, order splitting, storno, bill cancellation and navigation to
 * the payment screen. Some calls only notify and return nothing, while others return strings or
 * cheque data for the order.
 */
namespace IxteMex.Api
{
  using System;
  using System.Collections.Generic;

  using Brarovo.CashServer.Services;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.LockInfo;
  using Brarovo.CashServer.Services.Data.Orders;

  public interface IExtensionsServiceProvider
  {
    #region OrderBillPrinting

    void NotifyOnUnknownScreenChanged();

    void NotifyOnOrderEditScreenChanged(ICommonOrderEntity baseOrder);

    /// <summary>
    /// Unlike the edit-screen notification, this one also receives the payment split mode.
    /// </summary>
    void NotifyOnOrderPayScreenChanged(IBaseOrderEntity baseOrder, PaymentSplitMode paymentSplitMode);
    #endregion

    #region Payment

    /// <summary>
    /// Opening and closing reports take the same printer, progress bar and cash register
    /// parameters.
    /// </summary>
    void RaiseReportOnCafeSessionOpening(IPluginPrinter printer, IPluginProgressBar progressBar, ICashRegister cashRegister);

    void RaiseReportOnCafeSessionClosing(IPluginPrinter printer, IPluginProgressBar progressBar, ICashRegister cashRegister);

    IReadOnlyCollection<BillCheque> RaiseBillChequePrinted(Guid orderId);

    #endregion

    #region PaymentV2

    CashRegisterChequeExtensions RaiseCashRegisterChequePrinted(Guid orderId);

    /// <summary>
    /// Checked before OnNavigatingToPaymentScreen, which needs a lock token.
    /// </summary>
    bool HasNavigatingToPaymentScreenListeners { get; }

    void OnNavigatingToPaymentScreen(IBaseOrderEntity order, IPointOfSale pointOfSale, ILockedObjectsToken token, IPluginProgressBar progressBar);

    IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity order, IPluginProgressBar progressBar);

    void OnServiceChequePrinted(IBaseOrderEntity order, ILockedObjectsToken token, IPluginProgressBar progressBar);

    IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity order, IPluginProgressBar progressBar);

    /// <summary>
    /// Receives only the ids of the orders produced by the split.
    /// </summary>
    void RaiseOrderDividedByCashRegisters(IBaseOrderEntity sourceOrder, Guid[] splittedOrdersIds, IUser user);

    void RaiseOrderStorned(IBaseOrderEntity order, Guid newOrderId, IUser user);

    IReadOnlyCollection<string> OnBeforeDeletePrintedItem(IBaseOrderEntity order, IPluginProgressBar progressBar);
    #endregion

    #region OrderBill

    void NotifyOrderBillCancelled(IBaseOrderEntity order, IUser user);

    #endregion
  }
}
