/*
 * Lets a plugin read and replace the cheque's additional information while the cash register is
 * navigating to the payment screen. It converts between the API data type and the internal one
 * held by the wrapped payment screen context.
 */
extern alias IxteMexApiV8;
using System;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.OperationContexts;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;

namespace IxteMex.Api.V8.OperationContexts {
	internal sealed partial class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext {
		private readonly Brarovo.CashServer.Services.Api.PaymentScreenContext context;

		public NavigatingToPaymentScreenOperationContext(Brarovo.CashServer.Services.Api.PaymentScreenContext context) {
			if (context == null)
				throw new ArgumentNullException("context");
			this.context = context;
		}

		#region Implementation of INavigatingToPaymentScreenOperationContext
		
		ChequeAdditionalInfo INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo {
			get {
				return context.ChequeAdditionalInfo.ConvertToApi();
			}
			set {
				// Validation against the context's cash register runs before the assignment, so if
				// the check throws, the context keeps its previous value.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value.ConvertFromApi());
				context.ChequeAdditionalInfo =  value.ConvertFromApi();
			}
		}

		#endregion
	}
}
