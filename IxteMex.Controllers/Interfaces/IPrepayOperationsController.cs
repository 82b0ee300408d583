/*
 * Declares the prepay operations a controller offers: deleting one prepay together with its
 * session, cheque and fiscal data, checking whether one or all prepays of an order can be
 * returned, and cancelling a payment item.
 */
using System.Collections.Generic;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Events;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.OrderDetails.Payments;
using FiscalTag = Brarovo.Data.FiscalTag;
using IPrepayModelBase = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay.IPrepayModelBase;

namespace IxteMex.Controllers.Interfaces
{
    public interface IPrepayOperationsController
    {
        /// <summary>
        /// isPrepayReturnFiscal and prepaidInClosedCafeSession match the two flags the return
        /// checks work out for each prepay. changeProgressBarMessage may be left null.
        /// </summary>
        void DeletePrepayInternal(IBaseOrderBuilder orderBuilder, IPrepayModelBase prepayModel,
            ICafeSession cafeSession, IAuthData authData, ILockedObjectsToken token, IPaymentItem prepaymentItem, bool isPrepayReturnFiscal,
            bool prepaidInClosedCafeSession, decimal sum, ICashDrawer externalCashDrawer, ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags,
            bool isCancellation, System.Action<string> changeProgressBarMessage = null);

        /// <summary>
        /// Checks one prepay against its status; it may ask the user and can set
        /// isPrepayReturnFiscal to true.
        /// </summary>
        bool CheckCanReturnPrepayOnCurrentTerminal(IPaymentItem prepayItem, PrepayStatus prepayStatus, bool isDeliveryOrder, ref bool isPrepayReturnFiscal);
        /// <summary>
        /// Fills the caller's dictionary, keyed by cash register, with the prepays to return. False
        /// means a check refused or the user cancelled.
        /// </summary>
        bool CheckCanReturnAllPrepay(IBaseOrder baseOrder,
            ref Dictionary<ICashRegister, List<ReturnPrePaymentInfo>> prePaymentItemsWithReturnInfo);
        /// <summary>
        /// Here the progress callback must be passed, unlike in DeletePrepayInternal; silentMode
        /// defaults to false.
        /// </summary>
        void CancelPaymentItemUntilSuccess(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem, ICafeSession cafeSession, ILockedObjectsToken token,
            IUser cashier, System.Action<string> changeProgressBarMessage, bool silentMode = false);
    }
}
