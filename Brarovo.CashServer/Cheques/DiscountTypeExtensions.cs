/*
 * Decides whether a discount gets detailed lines on a precheque. A simple discount limited to
 * particular entries or guests always does, and any other discount is left to the rule for its
 * type.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Cheques {
	internal static class DiscountTypeExtensions {
		public static Boolean ShouldBeDetailedInPrecheque(this IDiscountItem discountItem) {
			if (discountItem == null) {
				throw new ArgumentNullException("discountItem");
			}

			var simpleDiscountItem = discountItem as ISimpleDiscountItem;
			if (simpleDiscountItem != null) {
				if (simpleDiscountItem.ApplicableEntryIds != null || simpleDiscountItem.ApplicableGuestIds != null) {
					return true;
				}
			}

			return discountItem.Type.ShouldBeDetailedInPrecheque();
		}
	}
}
