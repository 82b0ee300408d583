/*
 * Carries the settings of a payment return: cash drawer, cheque info, session, cancellation flag,
 * and per-register lists of prepayments to return. Equality and hashing cover the first four by
 * reference. The prepayment dictionary is left out, so instances that differ only in their
 * prepayments are equal.
 */
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public class ReturnPaymentInfo
    {
        #region private fields

        private readonly ICashDrawer externalCashDrawer;
        private readonly ChequeAdditionalInfo chequeAdditionalInfo;
        private readonly bool isCancellation;
        private readonly ICafeSession cafeSession;
        /// <summary>
        /// This is the only field that is not readonly. It can be replaced through the property
        /// setter and plays no part in Equals or GetHashCode.
        /// </summary>
        private Dictionary<ICashRegister, List<ReturnPrePaymentInfo>> prePaymentItemsWithReturnInfo;

        #endregion

        #region public properties

        public ReturnPaymentInfo(ICashDrawer externalCashDrawer, ChequeAdditionalInfo chequeAdditionalInfo,
            Dictionary<ICashRegister, List<ReturnPrePaymentInfo>> prePaymentItemsWithReturnInfo, ICafeSession cafeSession, bool isCancellation)
        {
            this.externalCashDrawer = externalCashDrawer;
            this.chequeAdditionalInfo = chequeAdditionalInfo;
            this.isCancellation = isCancellation;
            this.cafeSession = cafeSession;
            this.prePaymentItemsWithReturnInfo = prePaymentItemsWithReturnInfo;
        }

        public ICashDrawer ExternalCashDrawer
        {
            get { return externalCashDrawer; }
        }

        public ChequeAdditionalInfo ChequeAdditionalInfo
        {
            get { return chequeAdditionalInfo; }
        }

        public ICafeSession CafeSession
        {
            get { return cafeSession; }
        }

        public bool IsCancellation
        {
            get { return isCancellation; }
        }

        public Dictionary<ICashRegister, List<ReturnPrePaymentInfo>> PrePaymentItemsWithReturnInfo
        {
            get { return prePaymentItemsWithReturnInfo; }
            set { prePaymentItemsWithReturnInfo = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Expects a non-null argument. The object overload below filters out null before calling
        /// this one.
        /// </summary>
        public bool Equals(ReturnPaymentInfo other)
        {
            // Objects are compared by reference, so two distinct drawers, sessions or cheque infos
            // make the instances unequal even if their contents match.
            return ReferenceEquals(externalCashDrawer, other.ExternalCashDrawer)
                   && isCancellation == other.IsCancellation
                   && ReferenceEquals(cafeSession, other.CafeSession) 
                   && ReferenceEquals(chequeAdditionalInfo, other.ChequeAdditionalInfo); 
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReturnPaymentInfo;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            // Combines the same four fields with multiply-by-397 and XOR. A null drawer or null
            // cheque info contributes 0. cafeSession is dereferenced without a null check, so
            // hashing needs a session.
            return (((((externalCashDrawer != null ? externalCashDrawer.GetHashCode() : 0 )* 397) ^
                      cafeSession.GetHashCode()) * 397 ^ isCancellation.GetHashCode()) * 397)
                    ^ (chequeAdditionalInfo != null ? chequeAdditionalInfo.GetHashCode() : 0);
        }

        #endregion
    }
}
