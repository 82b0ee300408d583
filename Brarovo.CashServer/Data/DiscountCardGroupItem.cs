/*
 * Presents one card track from a discount card group as a single discount card. Card returns the
 * track, while the owner, discount type, price category and conversion all come from the group.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;
using Brarovo.Framework.Common.CardProcessor;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Data
{
	internal sealed class DiscountCardGroupItem: IDiscountCardInfo
	{
		private readonly DiscountCard discountCardGroup;
		private readonly string track;

		private DiscountCardGroupItem()
		{
		}

		public DiscountCardGroupItem(DiscountCard discountCardGroup, string track)
		{
			this.discountCardGroup = discountCardGroup;
			this.track = track;
		}

		public string Card
		{
			get { return track; }
		}

		public string OwnerName
		{
			get { return discountCardGroup.OwnerName; }
		}

		public ICardDiscountType Type
		{
			get { return discountCardGroup.Type; }
		}

		public IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData, Guid? customerId)
		{
			// The item receives this wrapper, whose Card is the track, together with the group's
			// discount type.
			return new Entities.CashServerEntities.Discounts.CardDiscountItem(Type, source, authData, this, customerId);
		}

		public IClientPriceCategory PriceCategory
		{
			get { return discountCardGroup.PriceCategory; }
		}

		public IEnumerable<ICustomerEntity> GetAllCustomersByCardNumber()
		{
			// Customers are searched by this track, not by any value taken from the group.
			return ServiceFactory.Instance.Search.SearchCustomersByCardMatch(Card);
		}

		public Brarovo.Data.DiscountCard ConvertTo()
		{
			return discountCardGroup.ConvertTo();
		}
	}
}
