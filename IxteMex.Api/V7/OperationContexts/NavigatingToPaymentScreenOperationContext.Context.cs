extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.OperationContexts;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7.OperationContexts
{
    /// <summary>
    /// Remoting proxy that lets an add-on read and edit the receipt's additional info before the
    /// payment screen opens.
    /// </summary>
    internal sealed partial class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
    {
        private readonly PaymentScreenContext context;

#if REPEAT_OF_NavigatingToPaymentScreenOperationContext
        // a repeat: the built copy stands in NavigatingToPaymentScreenOperationContext.cs
        public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            this.context = context;
        }
#endif

#if REPEAT_OF_NavigatingToPaymentScreenOperationContext
        // a repeat: the built copy stands in OperationContexts/NavigatingToPaymentScreenOperationContext.cs
        ChequeAdditionalInfo INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
        {
            // Each read returns a fresh API conversion, so changing the returned object does not
            // affect the receipt until it is assigned back through the setter.
            get { return context.ChequeAdditionalInfo.ConvertToApi(); }
            set
            {
                // The value is checked against the context's cash register before it is stored, so
                // a rejected value leaves the current info unchanged.
                EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
                context.ChequeAdditionalInfo = value.ConvertFromApi();
            }
        }
#endif
    }
}
