/*
 * Acts as the payment data context for a payment with no order. It keeps only bank transaction
 * details, held in memory in this object, and every other member throws NotSupportedException.
 * Dispose only sets a flag. After Dispose, reading or writing the bank details throws
 * ObjectDisposedException, while the unsupported members keep throwing NotSupportedException.
 */
extern alias IxteMexApiV10;
#pragma warning disable 612

namespace IxteMex.Api.V10Preview2.Payment
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using IxteMexApiV10::IxteMex.Api.Data.Payments;

    internal sealed partial class NoOrderPaymentDataContext : MarshalByRefObject, IPaymentDataContext
    {
        private bool disposed;
        /// <summary>
        /// Starts as null, so GetBankTransactionDetails returns null until a value is set. A null
        /// value may also be stored.
        /// </summary>
        private BankTransactionDetails bankTransactionDetails;

        #region Base class overrides

        /// <summary>
        /// Returning null gives an infinite remoting lease, so lease expiry never disconnects this
        /// object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region IPaymentDataContext Members

        /// <summary>
        /// Can be called more than once. Unlike the plugin payment context, it does not disconnect
        /// the object from remoting.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }

        public void SetInfoForReports(string cardNumber, string cardType)
        {
            // Throws whether or not the context has been disposed.
            throw new NotSupportedException($"{nameof(SetInfoForReports)} is not supported in {nameof(NoOrderPaymentDataContext)}.");
        }

        public void SetRollbackData(string serializedData)
        {
            throw new NotSupportedException($"{nameof(SetRollbackData)} is not supported in {nameof(NoOrderPaymentDataContext)}.");
        }

        public string GetRollbackData()
        {
            throw new NotSupportedException($"{nameof(GetRollbackData)} is not supported in {nameof(NoOrderPaymentDataContext)}.");
        }

        public void SetCustomData(string serializedData)
        {
            throw new NotSupportedException($"{nameof(SetCustomData)} is not supported in {nameof(NoOrderPaymentDataContext)}.");
        }

        public string GetCustomData()
        {
            throw new NotSupportedException($"{nameof(GetCustomData)} is not supported in {nameof(NoOrderPaymentDataContext)}.");
        }

        public void SetBankTransactionDetails(BankTransactionDetails details)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(NoOrderPaymentDataContext));
            }

            // The details are stored without any conversion or check, and the getter returns the
            // same reference.
            bankTransactionDetails = details;
        }

        public BankTransactionDetails GetBankTransactionDetails()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(NoOrderPaymentDataContext));
            }

            return bankTransactionDetails;
        }

        #endregion
    }
}
