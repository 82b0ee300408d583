using System;
using System.Runtime.Remoting;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Payment;

namespace IxteMex.Api.V7Preview3.Payment
{
    /// <summary>
    /// Payment context.
    /// </summary>
    internal sealed class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext
    {
        /// <summary>
        /// Infinite remoting lease; the context lives until the host releases it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// External payment item.
        /// </summary>
        private readonly IExternalPaymentItem item;

        /// <summary>
        /// True if the context was disposed of.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginPaymentDataContext"/> class.
        /// </summary>
        /// <param name="item">The external payment item.</param>
        /// <exception cref="ArgumentNullException">The external payment item is null.</exception>
        public PluginPaymentDataContext(IExternalPaymentItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            this.item = item;
        }

        /// <summary>
        /// Drops context.
        /// </summary>
        public void Dispose()
        {
            // Dispose sets a flag and releases the remoting registration; the payment item stays
            // untouched, but every later call on this context throws ObjectDisposedException.
            disposed = true;
            RemotingServices.Disconnect(this);
        }

        /// <summary>
        /// Sets information for reports.
        /// </summary>
        /// <param name="cardNumber">Card number if it is available.</param>
        /// <param name="cardType">Card type if it is available.</param>
        public void SetInfoForReports(string cardNumber, string cardType)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("PluginPaymentDataContext");
            }
            item.SetCardNumber(cardNumber);
            item.SetCardType(cardType);
        }

        /// <summary>
        /// Sets data for rollback.
        /// </summary>
        /// <param name="data">Rollback data or null to erase it.</param>
        public void SetRollbackData(string data)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("PluginPaymentDataContext");
            }

            // Null clears the stored value; otherwise up to 5000 characters are allowed, so a
            // 5000-character string is stored and 5001 characters throws.
            if (data == null)
            {
                item.RollbackData = null;
            }
            else if(data.Length <= 5000)
            {
                item.RollbackData = data;
            }
            else
            {
                throw new ArgumentException("Object to store is too large.", nameof(data));
            }
        }

        /// <summary>
        /// Gets rollback data.
        /// </summary>
        /// <returns>Rollback data.</returns>
        public string GetRollbackData()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("PluginPaymentDataContext");
            }

            return item.RollbackData;
        }

        /// <summary>
        /// Sets custom data.
        /// </summary>
        /// <param name="data">Custom data or null to erase it.</param>
        public void SetCustomData(string data)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("PluginPaymentDataContext");
            }

            // Same rule as rollback data: null clears it, and the length limit is 5000 characters
            // inclusive.
            if (data == null)
            {
                item.CustomData = null;
            }
            else if (data.Length <= 5000)
            {
                item.CustomData = data;
            }
            else
            {
                throw new ArgumentException("Object to store is too large.", nameof(data));
            }
        }

        /// <summary>
        /// Gets custom data.
        /// </summary>
        /// <returns>Custom data.</returns>
        public string GetCustomData()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("PluginPaymentDataContext");
            }

            return item.CustomData;
        }
    }
}
