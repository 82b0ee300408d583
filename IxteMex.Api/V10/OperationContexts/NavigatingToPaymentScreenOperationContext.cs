/*
 * Exposes the cheque additional info of a payment screen context to remote callers, converting it
 * to the API form on read and back to the internal form on write.
 */
using System;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10.OperationContexts
{
	internal sealed class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
	{
		private readonly Brarovo.CashServer.Services.Api.PaymentScreenContext context;

		public NavigatingToPaymentScreenOperationContext(Brarovo.CashServer.Services.Api.PaymentScreenContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			this.context = context;
		}

		ChequeAdditionalInfo INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
		{
			get { return context.ChequeAdditionalInfo.ConvertToApi(); }
			set
			{
				// The check against the cash register runs first, so the context is only updated
				// after it returns.
				Editors.EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				this.context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
	}
}
