/*
 * Provides product helpers for the menu. One finds the restaurant sections whose menu includes a
 * product; the other returns the product's disabled sizes. Both throw ArgumentNullException for a
 * null product.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Data;

namespace IxteMex.Api.Extensions
{
    internal static class ProductExtensions
    {
        public static IEnumerable<IRestaurantSection> GetIncludedInMenuSections(this IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            // A product that is deleted, has no cooking place type, or is hidden for the current
            // department appears in no section.
            if (product.Deleted || product.CookingPlaceType == null || !product.IsVisibleForCurrentDepartment())
            {
                return Array.Empty<IRestaurantSection>();
            }

            // Only non-deleted sections that have at least one table are checked, and each one is
            // checked against its own default price category.
            var sections = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IRestaurantSection>(restaurantSection => restaurantSection.Tables.Count > 0);
            // The Where is lazy, so the inclusion check runs each time the result is enumerated,
            // not when this method returns.
            var includedSections = sections.Where(
                restaurantSection => ServiceFactory.Instance.Products.IsIncludedInSectionMenu(
                    product,
                    restaurantSection,
                    restaurantSection.DefaultPriceCategory, null, null));
            return includedSections;
        }

        public static IEnumerable<IProductSize> GetDisabledSizes(this IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            return product.DisabledSizes;
        }
    }
}
