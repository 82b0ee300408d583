/*
 * Discount item that also carries the discount card it came from and an optional customer id.
 * Apply wraps it with the given entry sums in an AppliedCardDiscountItem. Cloning goes through
 * CreateInstance and SetFields, so the card and customer id survive a copy.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public class CardDiscountItem : SimpleDiscountItem, ICardDiscountItem
	{
		private IDiscountCardInfo card;
		private Guid? customerId;

		public IDiscountCardInfo Card
		{
			get { return this.card; }
		}

		public Guid? CustomerId
		{
			get { return this.customerId; }
		}

		protected CardDiscountItem()
		{
		}

		/// <summary>
		/// No service product is passed to the base; card is required, while customerId may be
		/// null.
		/// </summary>
		public CardDiscountItem(ICardDiscountType type, DiscountSource source, IAuthData authData, IDiscountCardInfo card, Guid? customerId)
			: base(type, source, authData, null)
		{
			if (card == null)
			{
				throw new ArgumentNullException("card");
			}
			this.card = card;
			this.customerId = customerId;
		}

		public override IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums)
		{
			if (discountSums == null)
			{
				throw new ArgumentNullException("discountSums");
			}

			return new AppliedCardDiscountItem(this, discountSums);
		}

		protected override DiscountItem CreateInstance()
		{
			return new CardDiscountItem();
		}

		protected override void SetFields(DiscountItem clone)
		{
			// The card is copied by reference, so the clone and the original share the same card
			// info.
			base.SetFields(clone);

			((CardDiscountItem)clone).card = this.card;
			((CardDiscountItem)clone).customerId = this.customerId;
		}
	}
}
