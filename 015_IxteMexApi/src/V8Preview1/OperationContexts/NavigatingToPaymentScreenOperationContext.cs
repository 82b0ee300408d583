/*
 * Exposes a payment screen context's cheque additional info through the interface, converting to
 * the API form on read and back to the internal form on write.
 */
using System;

using Brarovo.CashServer.Services.Api;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.EditSessions;
using IxteMex.Api.Extensions;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.V8Preview1.Editors;
using IxteMex.Api.V8Preview1.Extensions;

namespace IxteMex.Api.V8Preview1.OperationContexts
{
	internal sealed class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
	{
		private readonly PaymentScreenContext context;

		public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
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
				// The value is checked against the context's cash register before it is stored, so
				// if the check throws, the context keeps its previous info.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
	}
}
