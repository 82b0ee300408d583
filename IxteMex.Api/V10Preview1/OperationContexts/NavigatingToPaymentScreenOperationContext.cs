/*
 * Lets a plugin read and replace the cheque additional info of the payment screen context being
 * entered. Values are converted between the API form and the internal form on each get and set, so
 * no copy is held here.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;

namespace IxteMex.Api.V10Preview1.OperationContexts
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, IxteMexApiV10Preview1::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext
	{
		private readonly PaymentScreenContext context;

		public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
		{
			if (context == null) throw new ArgumentNullException("context");

			this.context = context;
		}

		ChequeAdditionalInfo IxteMexApiV10Preview1::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
		{
			get
			{
				return context.ChequeAdditionalInfo.ConvertToApi();
			}
			set
			{
				// The value is checked against the context's cash register before conversion, so
				// if the check throws, the context keeps its old info.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
	}
}
