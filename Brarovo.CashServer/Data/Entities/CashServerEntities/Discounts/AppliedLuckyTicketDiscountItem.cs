/*
 * Extends the simple applied discount with a transaction id and passes no service to the base. It
 * keeps that id through cloning, because CreateInstance supplies an instance of this class and
 * SetFields copies the base fields before the id.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	internal sealed class AppliedLuckyTicketDiscountItem : AppliedSimpleDiscountItem
	{
		private string transactionId;

		private AppliedLuckyTicketDiscountItem()
		{
		}

		public AppliedLuckyTicketDiscountItem(IDiscountItem discount, IEnumerable<Pair<Guid, decimal>> discountSums)
			: base(discount, discountSums, null)
		{
		}

		public string TransactionId
		{
			get { return this.transactionId; }
			set { this.transactionId = value; }
		}

		protected override AppliedSimpleDiscountItem CreateInstance()
		{
			return new AppliedLuckyTicketDiscountItem();
		}

		protected override void SetFields(AppliedSimpleDiscountItem clone)
		{
			// The cast below holds because CreateInstance here returns this class; the base call
			// first copies the discount, the cloned sums and the service.
			base.SetFields(clone);
			((AppliedLuckyTicketDiscountItem)clone).TransactionId = this.TransactionId;
		}
	}
}
