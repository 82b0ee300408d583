/*
 * Wraps a payment-screen context for the plugin API. It exposes the cheque additional info,
 * converting it to API form on read, and on write checking it against the context's cash register
 * before converting it back.
 */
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
	sealed partial class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
	{
		public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			this.context = context;
		}

		ChequeAdditionalInfo INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
		{
			get => context.ChequeAdditionalInfo.ConvertToApi();
			set
			{
				// The check runs before conversion and assignment, so the context is only written
				// after the check returns.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
	}
}
