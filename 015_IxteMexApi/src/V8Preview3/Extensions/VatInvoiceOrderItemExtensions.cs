/*
 * Converts VAT invoice order items between the server model and the API model. Going to the API is
 * a plain field copy that reduces the tax category to its id. Coming back, the item is validated
 * first: the guest must belong to the order, the fields must be present and within range, and the
 * tax category is looked up by id. Only then is the server item built.
 */
using System;
using Brarovo.CashServer.Services;
using IxteMex.Api.UI;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class VatInvoiceOrderItemExtensions
    {
        /// <summary>
        /// A missing tax category becomes a null TaxCategoryId. A null source throws instead of
        /// returning null.
        /// </summary>
        public static VatInvoiceOrderItem ConvertToApi(this CashServer.Services.Data.VatInvoiceOrderItem source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            return new VatInvoiceOrderItem
                   {
                       GuestId = source.GuestId,
                       Amount = source.Amount,
                       PriceWithoutVat = source.PriceWithoutVat,
                       PriceWithVat = source.PriceWithVat,
                       SumWithoutVat = source.SumWithoutVat,
                       SumWithVat = source.SumWithVat,
                       DiscountSum = source.DiscountSum,
                       IncreaseSum = source.IncreaseSum,
                       MeasuringUnitName = source.MeasuringUnitName,
                       Name = source.Name,
                       Number = source.Number,
                       TaxCategoryId = source.TaxCategory?.Id
                   };
        }

        /// <summary>
        /// The caller supplies getGuestInOrder to say whether a guest id belongs to the current
        /// order. This keeps order lookup out of the converter.
        /// </summary>
        public static CashServer.Services.Data.VatInvoiceOrderItem ConvertFromApi(this VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (getGuestInOrder == null)
                throw new ArgumentNullException(nameof(getGuestInOrder));
            // Validation runs before the constructor, so an invalid item throws and no server
            // object is created. The resolved tax category comes back through the out parameter.
            source.ValidateAndGetTaxCategory(getGuestInOrder, out var taxCategory);
            return new CashServer.Services.Data.VatInvoiceOrderItem(
                       source.Name,
                       source.GuestId,
                       source.Number,
                       source.Amount,
                       source.MeasuringUnitName,
                       source.PriceWithoutVat,
                       source.PriceWithVat,
                       source.SumWithoutVat,
                       source.SumWithVat,
                       source.DiscountSum,
                       source.IncreaseSum,
                       taxCategory);            
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure throws. The tax category is only
        /// resolved after every check has passed.
        /// </summary>
        private static void ValidateAndGetTaxCategory(
            this VatInvoiceOrderItem source,
            Func<Guid, bool> getGuestInOrder,
            out CashServer.Services.Data.ITaxCategory taxCategory)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (getGuestInOrder == null)
                throw new ArgumentNullException(nameof(getGuestInOrder));

            // The guest is checked before any field. An item for a guest outside the order is
            // rejected whatever its other values are.
            if (!getGuestInOrder(source.GuestId))
                throw new ArgumentOutOfRangeException(nameof(source.GuestId), source.GuestId, $@"Guest with id {source.GuestId} not found in order.");

            // An empty Number is rejected the same way as a null one.
            if (string.IsNullOrEmpty(source.Number))
                throw new ArgumentNullException(nameof(source.Number), $@"{source.Number} cannot be null or empty.");

            // Amount must be strictly positive, so 0 throws here. The prices and sums that follow
            // allow 0 and reject only negatives.
            if (source.Amount <= 0)
                throw new ArgumentOutOfRangeException(nameof(source.Amount), source.Amount, $@"{source.Amount} should be non-negative.");

            // Only null is rejected, so an empty measuring-unit name passes.
            if (source.MeasuringUnitName == null)
                throw new ArgumentNullException(nameof(source.MeasuringUnitName), $@"{source.MeasuringUnitName} cannot be null.");

            if (source.PriceWithoutVat < 0)
                throw new ArgumentOutOfRangeException(nameof(source.PriceWithoutVat), source.PriceWithoutVat, $@"{source.PriceWithoutVat} should be non-negative.");

            if (source.PriceWithVat < 0)
                throw new ArgumentOutOfRangeException(nameof(source.PriceWithVat), source.PriceWithVat, $@"{source.PriceWithVat} should be non-negative.");

            if (source.SumWithoutVat < 0)
                throw new ArgumentOutOfRangeException(nameof(source.SumWithoutVat), source.SumWithoutVat, $@"{source.SumWithoutVat} should be non-negative.");

            if (source.SumWithVat < 0)
                throw new ArgumentOutOfRangeException(nameof(source.SumWithVat), source.SumWithVat, $@"{source.SumWithVat} should be non-negative.");

            if (source.DiscountSum < 0)
                throw new ArgumentOutOfRangeException(nameof(source.DiscountSum), source.DiscountSum, $@"{source.DiscountSum} should be non-negative.");

            if (source.IncreaseSum < 0)
                throw new ArgumentOutOfRangeException(nameof(source.IncreaseSum), source.IncreaseSum, $@"{source.IncreaseSum} should be non-negative.");

            // A null id gives a null category. Otherwise the entity is fetched by id from the
            // service factory's server entities.
            taxCategory = source.TaxCategoryId != null
                              ? ServiceFactory.Instance.ServerEntities.Get<CashServer.Services.Data.ITaxCategory>(source.TaxCategoryId.Value)
                              : null;
        }
    }
}
