/*
 * Exposes the payment-screen context's cheque additional info through the API type and converts
 * values in both directions. New values are checked against the context's cash register before
 * they are stored.
 */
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
	internal sealed class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
	{
		private readonly PaymentScreenContext context;

		public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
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
				// If this check throws, the conversion and assignment below never run, so the
				// context keeps its previous info.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
	}
}
