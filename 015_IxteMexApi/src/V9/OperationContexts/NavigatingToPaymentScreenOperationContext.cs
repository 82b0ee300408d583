/*
 * Lets V9 plugins read and replace the cheque additional info held by the payment screen context
 * while the cashier navigates to the payment screen. Reads convert the stored value to the API
 * shape, and writes check the new value against the context's cash register before converting it
 * back and storing it.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.OperationContexts;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.OperationContexts
{
	/// <summary>
	/// Контекст операции перехода на единый экран оплаты
	/// </summary>
	internal sealed class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, IxteMexApiV9::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext
	{
		private readonly PaymentScreenContext context;

		public NavigatingToPaymentScreenOperationContext(PaymentScreenContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			this.context = context;
		}

		ChequeAdditionalInfo IxteMexApiV9::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
		{
			get { return context.ChequeAdditionalInfo.ConvertToApi(); }

			set
			{
				// The check runs before the assignment, so a value that fails it throws and the
				// context keeps its previous info.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
	}
}
