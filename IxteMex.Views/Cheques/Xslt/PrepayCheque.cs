/*
 * Builds the data model for a prepayment or prepayment-return cheque that an XSLT template reads.
 * Unlike PayInOutCheque, it copies every value into a field when it is constructed, so later
 * changes to the waiter or payment type objects do not reach the cheque. Create validates the
 * common data, the cash data and the payment type, but not the waiter, the sum or the order
 * number. The sum is stored as passed, and the direction is kept in the separate IsReturn flag.
 */
using System;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Views.Cheques.Xslt
{
	/// <summary>
	/// Чек предоплаты.
	/// </summary>
	internal sealed class PrepayCheque : XsltCashChequeBase, IPrepay
	{
		private readonly bool isReturn;
		private readonly decimal sum;
		private readonly string waiterName;
		private readonly int orderNumber;
		private readonly string paymentTypeName;

		#region Construction

		private PrepayCheque(IChequeSettings settings, ICashChequeInfo cashChequeInfo, IUser waiter, int orderNumber, decimal prepaySum, IPaymentType paymentType, bool isReturn)
			: base(settings, cashChequeInfo)
		{
			sum = prepaySum;
			this.isReturn = isReturn;
			// The waiter is optional, and a null waiter gives a null WaiterName.
			waiterName = waiter?.Name;
			this.orderNumber = orderNumber;
			// Create has already rejected a null paymentType. The cheque name is resolved once
			// here and then cached.
			paymentTypeName = paymentType.GetNameForCheque();
		}

		#endregion

		#region IPrepay Members

		public bool IsReturn
		{
			get
			{
				return isReturn;
			}
		}

		public decimal Sum
		{
			get
			{
				return sum;
			}
		}

		public string WaiterName
		{
			get
			{
				return waiterName;
			}
		}

		public int OrderNumber
		{
			get
			{
				return orderNumber;
			}
		}

		public string PaymentTypeName
		{
			get
			{
				return paymentTypeName;
			}
		}

		#endregion

		#region Creation

		internal static IPrepay Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, bool isReturn, decimal sum, IPaymentType paymentType, IUser waiter, int orderNumber)
		{
			if (chequeCommonData == null)
				throw new ArgumentNullException(nameof(chequeCommonData));
			if (cashChequeData == null)
				throw new ArgumentNullException(nameof(cashChequeData));
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));

			// The arguments are passed in a different order from Create's own parameters. Keep
			// that in mind when adding parameters so that values do not get swapped.
			return new PrepayCheque(new ChequeSettings(chequeCommonData), new CashChequeInfo(cashChequeData), waiter, orderNumber, sum, paymentType, isReturn);
		}

		#endregion
	}
}
