extern alias IxteMexApiV9;
using System;
using CashServerServices = Brarovo.CashServer.Services;
using IxteMex.Api.V9;

namespace IxteMex.Api.V9.Payment
{
	using IxteMexApiV9::IxteMex.Api;
    /// <summary>
    /// Результат обработки оплаты плагином
    /// </summary>
    internal sealed partial class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable
    {
        // Отключает ошибку: "Since the type uses [Synchronization] or
        // ContextBoundObject, you must override InitializeLifetimeService to provide a
        // sponsor for the lease."
        public override object InitializeLifetimeService() { return null; }

        #region Construction

        /// <summary>
        /// Создает новый экземпляр класса: статус транзакции
        /// </summary>
        /// <param name="item">Оплата</param>
        public PluginPaymentDataContext(CashServerServices.Data.IExternalPaymentItem item)
        {
            // The context wraps one payment item and every member reads or writes it, so it is
            // required up front rather than checked on each call.
            if (item == null)
                throw new ArgumentNullException("item");

            this.item = item;
        }

        #endregion

        #region IPaymentDataContext Members
        /// <summary>
        /// Диспоузинг
        /// </summary>
        public void Dispose()
        {
            // Sets the flag and releases the remoting registration; the wrapped item is left as
            // is, and every later member call throws ObjectDisposedException.
            disposed = true;
            System.Runtime.Remoting.RemotingServices.Disconnect(this);
        }

        /// <summary>
        /// Произвольные данные об оплате для выгрузки.
        /// </summary>
        public void SetInfoForReports(string cardNumber, string cardType)
        {
            if (disposed)
                throw new ObjectDisposedException("PluginPaymentDataContext");

            // Card number and type are passed on to the item unvalidated, unlike the rollback and
            // custom data below.
            item.SetCardNumber(cardNumber);
            item.SetCardType(cardType);
        }

        /// <summary>
        /// Устанавливает произвольные данные для обработки в методе Refund (откат).
        /// </summary>
        public void SetRollbackData(string data)
        {
            if (disposed)
                throw new ObjectDisposedException("PluginPaymentDataContext");
            // Rollback data is limited to 5000 characters and is checked before assignment, so an
            // invalid value leaves the previous one in place.
            ValidationExtensions.ValidateString(data, 5000, true, false, "data");

            item.RollbackData = data;
        }

        /// <summary>
        /// Получить данные для отката транзакции
        /// </summary>
        public string GetRollbackData()
        {
            if (disposed)
                throw new ObjectDisposedException("PluginPaymentDataContext");

            return item.RollbackData;
        }

        /// <summary>
        /// Устанавливает произвольные данные, которые будут использованы плагином 
        /// далее (например, при обработке метода Refund (откат транзакции)).
        /// </summary>
        public void SetCustomData(string data)
        {
            if (disposed)
                throw new ObjectDisposedException("PluginPaymentDataContext");
            // Same 5000-character rule as the rollback data; this value is stored separately and
            // does not overwrite it.
            ValidationExtensions.ValidateString(data, 5000, true, false, "data");

            item.CustomData = data;
        }

        /// <summary>
        /// Получить данные транзакции
        /// </summary>
        public string GetCustomData()
        {
            if (disposed)
                throw new ObjectDisposedException("PluginPaymentDataContext");

            return item.CustomData;
        }
        #endregion
    }
}
