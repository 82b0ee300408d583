extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.OperationContexts;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;

namespace IxteMex.Api.V8.OperationContexts
{
	internal sealed partial class NavigatingToPaymentScreenOperationContext
		: DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
	{
#if REPEAT_OF_NavigatingToPaymentScreenOperationContext_NavigatingToPaymentScreenOperationContext // a repeat: NavigatingToPaymentScreenOperationContext.NavigatingToPaymentScreenOperationContext is built in NavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo.cs
		public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			this.context = context;
		}
#endif

#if REPEAT_OF_NavigatingToPaymentScreenOperationContext_ChequeAdditionalInfo // a repeat: NavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo is built in NavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo.cs
		ChequeAdditionalInfo INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
		{
			get { return context.ChequeAdditionalInfo.ConvertToApi(); }
			set
			{
				// The value is validated against the context's register before it is stored, so a
				// rejected value leaves the current info unchanged.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
#endif
	}
}
