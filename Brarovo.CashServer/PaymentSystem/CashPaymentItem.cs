/*
 * Cash payment item built on SimplePaymentItem, created with or without currency information. Its
 * only added behaviour is CanPaySilently, which returns true for every order without inspecting
 * it.
 */
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.PaymentSystem
{
	public sealed class CashPaymentItem : SimplePaymentItem, ICashPaymentItem
	{
		private CashPaymentItem()
		{
		}

		public CashPaymentItem(Guid id, IPaymentType paymentType, decimal sum, Guid? guestId) : base(id, paymentType, sum, guestId)
		{
		}

		public CashPaymentItem(Guid id, IPaymentType paymentType, CurrencyInfo currencyInfo, decimal sum, Guid? guestId) : base(id, paymentType, currencyInfo, sum, guestId)
		{
		}

		public override bool CanPaySilently(IBaseOrder order)
		{
			return true;
		}
	}
}
