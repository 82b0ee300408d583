using System;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;
using IxteMex.Api.V10;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// The interactive payment, with V10's own <see cref="IOperationServiceInternal"/> and the view
    /// manager the plug-in shows its UI through (kept here, beside that interface, out of the preview
    /// V10Preview2's build of these sources).
    /// </summary>
    public partial interface IRemotablePaymentProcessor
    {
        void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IOperationServiceInternal operations, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
    }
}
