/*
 * Exposes the payment-screen context's additional cheque info to plugins through the API
 * interface. The getter converts the stored value to the API type on every read. The setter checks
 * the new value against the context's cash register before converting it and storing it back.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.OperationContexts;
using IxteMex.Api.V9;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.OperationContexts
{
    /// <summary>
    /// Контекст навигации к экрану оплаты.
    /// </summary>
    internal sealed partial class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
    {
        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        /// <param name="context">Контекст перехода к экрану оплаты.</param>
        public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            // Both accessors of ChequeAdditionalInfo read and write this stored context.
            this.context = context;
        }

        ChequeAdditionalInfo INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
        {
            get
            {
                return context.ChequeAdditionalInfo.ConvertToApi();
            }
            set
            {
                // The check runs before the assignment, so a value it rejects leaves the context's
                // current info unchanged.
                EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);

                context.ChequeAdditionalInfo = value.ConvertFromApi();
            }
        }
    }
}
