extern alias IxteMexApiV9;
using IxteMex.Api.V9.Extensions;
using Brarovo.CashServer.Services.Api;

namespace IxteMex.Api.V9.OperationContexts
{
    /// <summary>
    /// Контекст операции перехода на экран оплаты.
    /// </summary>
    internal sealed partial class NavigatingToPaymentScreenOperationContext : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IxteMexApiV9::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext
    {
        private readonly PaymentScreenContext context;

#if REPEAT_OF_NavigatingToPaymentScreenOperationContext_NavigatingToPaymentScreenOperationContext // a repeat: NavigatingToPaymentScreenOperationContext.NavigatingToPaymentScreenOperationContext is built in NavigatingToPaymentScreenOperationContext.ConstructorAndChequeAdditionalInfo.cs
        public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
        {
            if (context == null)
                throw new System.ArgumentNullException("context");
            this.context = context;
        }
#endif

#if REPEAT_OF_NavigatingToPaymentScreenOperationContext_ChequeAdditionalInfo // a repeat: NavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo is built in NavigatingToPaymentScreenOperationContext.ConstructorAndChequeAdditionalInfo.cs
        IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo IxteMexApiV9::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
        {
            // Each read converts afresh, so changes made to the returned object do not reach the
            // context until it is assigned back through the setter.
            get { return context.ChequeAdditionalInfo.ConvertToApi(); }
            set
            {
                // Validated against the context's cash register before the assignment, so a value
                // that fails the check never replaces the current info.
                Editors.EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
                context.ChequeAdditionalInfo = value.ConvertFromApi();
            }
        }
#endif
    }
}
