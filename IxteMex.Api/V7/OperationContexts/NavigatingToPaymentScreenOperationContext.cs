/*
 * Exposes the cheque additional info of a payment screen context to plugins during navigation to
 * the payment screen. Values are converted between the API and internal models in both directions.
 * A new value is checked against the context's cash register before it is stored.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.OperationContexts
{
	using System;
	using IxteMexApiV7::IxteMex.Api.Data.Payments;
	using Editors;
	using Extensions;
	using IxteMex.Api.Extensions;
	using IxteMexApiV7::IxteMex.Api.Extensions;
	using IxteMexApiV7::IxteMex.Api.OperationContexts;

	using ApiContext = Brarovo.CashServer.Services.Api.PaymentScreenContext;

	/// <summary>
	/// Context of the operation of navigating to the payment screen.
	/// </summary>
	internal sealed partial class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, INavigatingToPaymentScreenOperationContext
	{
		public NavigatingToPaymentScreenOperationContext(ApiContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			this.context = context;
		}

		#region INavigatingToPaymentScreenOperationContext Members

		/// <summary>
		/// This property is an explicit interface member, so it can only be reached through the
		/// interface.
		/// </summary>
		ChequeAdditionalInfo INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
		{
			get
			{
				return context.ChequeAdditionalInfo.ConvertToApi();
			}

			set
			{
				// Validation runs before conversion and assignment, so a rejected value never
				// replaces the current info.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);

				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}

		#endregion
	}
}
