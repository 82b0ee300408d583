/*
 * One external payment item is exposed to plugins of API V4, V5 and V6 through a single remotable
 * object, so a plugin can record card details, rollback data and custom data on it. Each setter
 * and getter works directly on the wrapped item after checking that the object has not been
 * disposed.
 */
extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api
{
    public sealed class PluginPaymentDataContext : MarshalByRefObject, IDisposable, IPluginPaymentDataContext, IxteMexApiV4::IxteMex.Api.V4.IPaymentDataContext, IxteMexApiV5::IxteMex.Api.V5.Payment.IPaymentDataContext, IxteMexApiV6::IxteMex.Api.V6.IPaymentDataContext
    {
        // with an infinite initial lease time
        public override Object InitializeLifetimeService()
        {
            // Returning null keeps the remoted object alive until Dispose disconnects it.
            return null;
        }

        private readonly IExternalPaymentItem item;
        /// <summary>
        /// Only Dispose sets this flag and nothing clears it, so disposal is permanent.
        /// </summary>
        private bool disposed;

        /// <param name="item">BillingProcessService.ExternalPaymentOperationsRegistry</param>
        public PluginPaymentDataContext(IExternalPaymentItem item)
        {
            if (item == null) throw new ArgumentNullException("item");

            this.item = item;
        }

        /// <summary>
        /// See <see cref="IDisposable.Dispose"/>().
        /// </summary>
        public void Dispose()
        {
            // After Dispose every member throws ObjectDisposedException, so plugins cannot change
            // the payment item once the host has finished with it; the remoting registration is
            // released.
            disposed = true;
            System.Runtime.Remoting.RemotingServices.Disconnect(this);
        }

        public void SetInfoForReports(string cardNumber, string cardType)
        {
            if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

            // Card number and type are passed through with no null or length check.
            item.SetCardNumber(cardNumber);
            item.SetCardType(cardType);
        }

        public void SetRollbackData(string data)
        {
            if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

            // Null clears the stored value and skips the length check.
            if (data == null)
            {
                item.RollbackData = null;
                return;
            }

            // The limit counts characters: a 5000-character string is stored, while a
            // 5001-character one throws and leaves the previous value in place.
            if (data.Length > 5000)
                throw new ArgumentException("Object to store is too large.", "data");

            item.RollbackData = data;
        }

        public string GetRollbackData()
        {
            if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

            return item.RollbackData;
        }

        public void SetCustomData(string data)
        {
            if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

            // Null handling and the 5000-character limit match SetRollbackData.
            if (data == null)
            {
                item.CustomData = null;
                return;
            }

            if (data.Length > 5000)
                throw new ArgumentException("Object to store is too large.", "data");

            item.CustomData = data;
        }

        public string GetCustomData()
        {
            if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

            return item.CustomData;
        }

    }
}
