/*
 * Describes one prepayment to be returned: the payment item, its cafe session, whether the return
 * is fiscal, and whether the prepayment belongs to a closed session. ReturnPaymentInfo groups
 * these by cash register.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public class ReturnPrePaymentInfo
    {
        #region private fields

        private readonly ICafeSession cafeSession;
        private readonly IPaymentItem prepayItem;
        private readonly bool isReturnFiscal;
        private readonly bool isPrepayInClosedCafeSession;

        #endregion

        #region public properties

        public ReturnPrePaymentInfo(ICafeSession cafeSession, IPaymentItem prepayItem, bool isReturnFiscal,
            bool isPrepayInClosedCafeSession)
        {
            // The session and the prepay item are required. The two flags are stored as given,
            // with no check against each other.
            if (cafeSession == null) throw new ArgumentNullException("cafeSession");
            if (prepayItem == null) throw new ArgumentNullException("prepayItem");
            this.cafeSession = cafeSession;
            this.prepayItem = prepayItem;
            this.isReturnFiscal = isReturnFiscal;
            this.isPrepayInClosedCafeSession = isPrepayInClosedCafeSession;
        }

        public IPaymentItem PrepayItem
        {
            get { return prepayItem; }
        }

        public bool IsReturnFiscal
        {
            get { return isReturnFiscal; }
        }

        public ICafeSession CafeSession
        {
            get { return cafeSession; }
        }

        public bool IsPrepayInClosedCafeSession
        {
            get { return isPrepayInClosedCafeSession; }
        }

        #endregion
    }

}
