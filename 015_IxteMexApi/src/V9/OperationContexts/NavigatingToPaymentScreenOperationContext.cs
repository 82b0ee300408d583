using System;
using Brarovo.CashServer.Services.Api;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.OperationContexts
{
	/// <summary>
	/// Контекст операции перехода на единый экран оплаты
	/// </summary>
	internal sealed class NavigatingToPaymentScreenOperationContext : DisconnectableMarshalByRefObject, Front.Api.OperationContexts.INavigatingToPaymentScreenOperationContext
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

		ChequeAdditionalInfo Front.Api.OperationContexts.INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
		{
			// Every read converts again, so a caller gets a fresh API object, and changing it does
			// nothing until it is assigned back through the setter.
			get { return context.ChequeAdditionalInfo.ConvertToApi(); }

			set
			{
				// The value is checked against the cash register before conversion, so an invalid
				// value throws and leaves the context unchanged.
				EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
				context.ChequeAdditionalInfo = value.ConvertFromApi();
			}
		}
	}
}
