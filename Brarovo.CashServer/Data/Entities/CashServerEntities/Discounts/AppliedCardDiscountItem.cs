/*
 * Represents a discount tied to a card and applied to order entries, and converts it into the
 * server-side correction type. ConvertToServerType derives a percent from the order total and the
 * summed per-entry discounts. It then returns either a card discount item that carries the rolled
 * card or an order increase with the sign reversed.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public class AppliedCardDiscountItem : AppliedSimpleDiscountItem
	{
		protected AppliedCardDiscountItem()
		{
		}

		public AppliedCardDiscountItem([NotNull] IDiscountItem discount, [NotNull] IEnumerable<Pair<Guid, decimal>> discountSums)
			: base(discount, discountSums, null)
		{
		}

		public sealed override OrderSumCorrection ConvertToServerType(decimal orderSum)
		{
			// The cast assumes Discount is an ICardDiscountItem; any other discount type throws
			// InvalidCastException here, before any conversion starts.
			var card = ((ICardDiscountItem) Discount).Card;
			// GetDiscountSum adds up every per-entry sum, zeros included, so the percent reflects
			// the whole discount against orderSum.
			var discountPercent = DiscountHelper.CalculateDiscountPercent(orderSum, GetDiscountSum());
			if (this.IsDiscount())
			{
				return new DiscountCardItem(
					discountPercent,
					((AuthData)Discount.AuthData).NullSafeConvertTo<Brarovo.Data.AuthData>(),
					!Discount.Type.IsAutomatic,
					Discount.Type.RmsDiscountType,
					DiscountItemStatus.Applied,
					card.ConvertTo())
					{
						// Copies the card into RolledCard through a new Card built from card.Card,
						// alongside the converted card passed to the constructor.
						RolledCard = new Card(card.Card)
					};
			}
			// When the item is not a discount, the percent is negated; for example, a computed
			// percent of -10 becomes 10 in the OrderIncrease.
			return new OrderIncrease(
				-discountPercent,
				((AuthData)Discount.AuthData).NullSafeConvertTo<Brarovo.Data.AuthData>(),
				!Discount.Type.IsAutomatic,
				Discount.Type.RmsDiscountType,
				DiscountItemStatus.Applied,
				string.Empty);
		}

		/// <summary>
		/// Creates an empty instance through the protected constructor, so callers of this override
		/// get an AppliedCardDiscountItem rather than the base type.
		/// </summary>
		protected override AppliedSimpleDiscountItem CreateInstance()
		{
			return new AppliedCardDiscountItem();
		}
	}
}
