/*
 * Exposes a payment screen context through the V8 operation-context interface. The constructor
 * needs a non-null context, and the cheque additional info property converts between the context's
 * form and the API form on each get and set.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.OperationContexts
{
	using System;
	using Extensions;
	using CashServer.Services.Api;
	using IxteMexApiV8::IxteMex.Api.Data.Payments;
	using IxteMex.Api.Extensions;
	using IxteMexApiV8::IxteMex.Api.Extensions;
	using IxteMexApiV8::IxteMex.Api.OperationContexts;

	internal sealed partial class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
	{
		public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			this.context = context;
		}

		ChequeAdditionalInfo INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
		{
			get { return context.ChequeAdditionalInfo.ConvertToApi(); }
			set
			{
				// If this check throws, the assignment below never runs and the context keeps its
				// previous info.
				Editors.EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
	}
}
