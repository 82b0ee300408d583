/*
 * Converts VAT invoice order items between the server model and the API model. The outgoing
 * conversion copies the fields and reduces the tax category to its id. The incoming conversion
 * first runs ValidateAndGetTaxCategory, which checks that the guest belongs to the order and
 * checks the item's values, then resolves the tax category id into an entity, then calls the
 * server constructor.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    static class VatInvoiceOrderItemExtensions
    {
        public static IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem ConvertToApi(this Brarovo.CashServer.Services.Data.VatInvoiceOrderItem source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var apiItem = new IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem();

            apiItem.GuestId = source.GuestId;
            apiItem.Amount = source.Amount;
            apiItem.PriceWithoutVat = source.PriceWithoutVat;
            apiItem.PriceWithVat = source.PriceWithVat;
            apiItem.SumWithoutVat = source.SumWithoutVat;
            apiItem.SumWithVat = source.SumWithVat;
            apiItem.FullSumWithVat = source.FullSumWithVat;
            apiItem.DiscountSum = source.DiscountSum;
            apiItem.IncreaseSum = source.IncreaseSum;
            apiItem.MeasuringUnitName = source.MeasuringUnitName;
            apiItem.Name = source.Name;
            apiItem.Number = source.Number;
            // A missing tax category gives a null TaxCategoryId rather than an exception.
            apiItem.TaxCategoryId = source.TaxCategory?.Id;

            return apiItem;
        }

        /// <summary>
        /// The getGuestInOrder callback tells whether a guest id belongs to the target order.
        /// Validation runs before construction, so a bad item throws and no server item is created.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.VatInvoiceOrderItem ConvertFromApi(this IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (getGuestInOrder == null)
            {
                throw new ArgumentNullException(nameof(getGuestInOrder));
            }

            ITaxCategory taxCategory;
            // Beyond validating, this call returns the tax category entity through the out
            // parameter, and it is passed as the last constructor argument.
            source.ValidateAndGetTaxCategory(getGuestInOrder, out taxCategory);

            return new Brarovo.CashServer.Services.Data.VatInvoiceOrderItem(
                source.Name,
                source.GuestId,
                source.Number,
                source.Amount,
                source.MeasuringUnitName,
                source.PriceWithoutVat,
                source.PriceWithVat,
                source.SumWithoutVat,
                source.SumWithVat,
                source.FullSumWithVat,
                source.DiscountSum,
                source.IncreaseSum,
                taxCategory
            );
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, so an item with both an
        /// unknown guest and a negative price reports the guest.
        /// </summary>
        private static void ValidateAndGetTaxCategory(this IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder, out ITaxCategory taxCategory)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (getGuestInOrder == null)
            {
                throw new ArgumentNullException(nameof(getGuestInOrder));
            }
            // The guest is checked first, through the caller's callback, so an item for a guest
            // outside the order throws ArgumentOutOfRangeException before any value checks.
            if (!getGuestInOrder(source.GuestId))
            {
                throw new ArgumentOutOfRangeException(nameof(source.GuestId), source.GuestId, $"Guest with id {source.GuestId} not found in order.");
            }

            // Both null and empty numbers are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(source.Number))
            {
                throw new ArgumentNullException(nameof(source.Number), $"{source.Number} cannot be null or empty.");
            }

            // The amount must be strictly positive: 0 throws, while 0.5 passes.
            if (source.Amount <= 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(source.Amount), source.Amount, $"{source.Amount} should be non-negative.");
            }

            // Only null is rejected here; an empty unit name passes.
            if (source.MeasuringUnitName == null)
            {
                throw new ArgumentNullException(nameof(source.MeasuringUnitName), $"{source.MeasuringUnitName} cannot be null.");
            }

            // Prices, sums, discount and increase may be zero but must not be negative; for
            // example, a DiscountSum of -1 throws ArgumentOutOfRangeException.
            if (source.PriceWithoutVat < 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(source.PriceWithoutVat), source.PriceWithoutVat, $"{source.PriceWithoutVat} should be non-negative.");
            }

            if (source.PriceWithVat < 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(source.PriceWithVat), source.PriceWithVat, $"{source.PriceWithVat} should be non-negative.");
            }

            if (source.SumWithoutVat < 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(source.SumWithoutVat), source.SumWithoutVat, $"{source.SumWithoutVat} should be non-negative.");
            }

            if (source.SumWithVat < 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(source.SumWithVat), source.SumWithVat, $"{source.SumWithVat} should be non-negative.");
            }

            if (source.DiscountSum < 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(source.DiscountSum), source.DiscountSum, $"{source.DiscountSum} should be non-negative.");
            }

            if (source.IncreaseSum < 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(source.IncreaseSum), source.IncreaseSum, $"{source.IncreaseSum} should be non-negative.");
            }

            // A null id leaves the tax category null; otherwise the id is resolved through the
            // server entity store.
            taxCategory = source.TaxCategoryId == null
                ? null
                : ServiceFactory.Instance.ServerEntities.Get<ITaxCategory>((Guid) source.TaxCategoryId);
        }
    }
}
