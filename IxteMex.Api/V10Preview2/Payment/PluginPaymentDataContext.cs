/*
 * Gives a plugin remote access to one external payment item. Card info for reports, rollback data,
 * custom data and bank transaction details are written to and read from that item. Bank details
 * pass through API-to-internal converters in both directions. Rollback data and custom data are
 * passed to ValidateString before they are stored. Every member except Dispose first checks the
 * disposed flag.
 */
extern alias IxteMexApiV10;
#pragma warning disable 612

namespace IxteMex.Api.V10Preview2.Payment
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using Brarovo.CashServer.Services.Data;
    using Extensions;
    using IxteMexApiV10::IxteMex.Api.Data.Payments;

    internal sealed partial class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable
    {
        /// <summary>
        /// The single item that all members act on. The constructor rejects null, so no member
        /// checks it again.
        /// </summary>
        private readonly IExternalPaymentItem item;
        private bool disposed;

        #region Base class overrides

        /// <summary>
        /// Returning null gives an infinite remoting lease, so the object stays connected until
        /// Dispose disconnects it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region Constructors & destructor

        public PluginPaymentDataContext(IExternalPaymentItem item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            this.item = item;
        }
        #endregion

        #region IPaymentDataContext Members

        /// <summary>
        /// Marks the context as disposed without touching the item and releases its remoting
        /// registration; every later member call throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
            System.Runtime.Remoting.RemotingServices.Disconnect(this);
        }

        public void SetInfoForReports(string cardNumber, string cardType)
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

            // The card number is written before the card type, so if SetCardType throws, the
            // number has already been changed.
            item.SetCardNumber(cardNumber);
            item.SetCardType(cardType);
        }

        public void SetRollbackData(string data)
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

            // ValidateString runs before the assignment with the arguments 5000, true and false,
            // so the item changes only after it returns. SetCustomData uses the same check.
            data.ValidateString(5000, true, false, nameof(data));
            item.RollbackData = data;
        }

        public string GetRollbackData()
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

            return item.RollbackData;
        }

        public void SetCustomData(string data)
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

            data.ValidateString(5000, true, false, nameof(data));
            item.CustomData = data;
        }

        public string GetCustomData()
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

            return item.CustomData;
        }

        public void SetBankTransactionDetails(BankTransactionDetails details)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
            }

            // The details are converted to the internal type before storing, and
            // GetBankTransactionDetails converts them back.
            item.BankTransactionDetails = details.ConvertFromApi();
        }

        public BankTransactionDetails GetBankTransactionDetails()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
            }

            var bankTransactionDetails = item.BankTransactionDetails;
            // A missing value on the item comes back as null instead of being converted.
            return bankTransactionDetails == null ? null : bankTransactionDetails.ConvertToApi();
        }

        #endregion
    }
}
