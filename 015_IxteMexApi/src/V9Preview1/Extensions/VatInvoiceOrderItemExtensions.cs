/*
 * Converts VAT invoice order items between the cash server's data type and the API UI type.
 * ConvertToApi copies the fields straight across and reduces the tax category object to its id.
 * ConvertFromApi first validates the API item against the order, using the caller's guest
 * predicate and numeric rules, then resolves the tax category id back to a server entity and
 * builds the server item. Invalid input throws an exception rather than returning null.
 */
using Brarovo.Framework.Data;
using System;
using CashServicesData = Brarovo.CashServer.Services.Data;
using ApiUiOrder = IxteMex.Api.UI;

namespace IxteMex.Api.V9Preview1.Extensions
{
    internal static class VatInvoiceOrderItemExtensions
    {
        public static ApiUiOrder.VatInvoiceOrderItem ConvertToApi(this CashServicesData.VatInvoiceOrderItem source)
        {
            // A null item is an error here and throws, unlike the organization-details conversion,
            // which returns null.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The tax category is cast to IWithId<Guid> to read its id. A null category gives a
            // null TaxCategoryId, and a category that does not implement that interface throws
            // InvalidCastException.
            return new ApiUiOrder.VatInvoiceOrderItem
            {
                GuestId = source.GuestId,
                Amount = source.Amount,
                PriceWithoutVat = source.PriceWithoutVat,
                PriceWithVat = source.PriceWithVat,
                SumWithoutVat = source.SumWithoutVat,
                SumWithVat = source.SumWithVat,
                FullSumWithVat = source.FullSumWithVat,
                DiscountSum = source.DiscountSum,
                IncreaseSum = source.IncreaseSum,
                MeasuringUnitName = source.MeasuringUnitName,
                Name = source.Name,
                Number = source.Number,
                TaxCategoryId = ((IWithId<Guid>)source.TaxCategory)?.Id
            };
        }

        /// <summary>
        /// getGuestInOrder must return true for the item's GuestId; otherwise validation throws
        /// before anything is built.
        /// </summary>
        public static CashServicesData.VatInvoiceOrderItem ConvertFromApi(this ApiUiOrder.VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (getGuestInOrder == null)
            {
                throw new ArgumentNullException(nameof(getGuestInOrder));
            }

            // Validation and the tax-category lookup both run before construction, so the server
            // item is only created from input that passed every check.
            ValidateAndGetTaxCategory(source, getGuestInOrder, out CashServicesData.ITaxCategory taxCategory);

            return new CashServicesData.VatInvoiceOrderItem(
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
                taxCategory);
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure throws. An item with both an
        /// unknown guest and a negative price reports only the guest.
        /// </summary>
        private static void ValidateAndGetTaxCategory(this ApiUiOrder.VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder,
            out CashServicesData.ITaxCategory taxCategory)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (getGuestInOrder == null)
            {
                throw new ArgumentNullException(nameof(getGuestInOrder));
            }

            if (!getGuestInOrder(source.GuestId))
            {
                throw new ArgumentOutOfRangeException(nameof(source.GuestId), source.GuestId, $"Guest with id {source.GuestId} not found in order.");
            }

            // An empty Number is rejected like a null one, with ArgumentNullException in both
            // cases.
            if (string.IsNullOrEmpty(source.Number))
            {
                throw new ArgumentNullException(nameof(source.Number), $"{source.Number} cannot be null or empty.");
            }
            // Amount must be strictly positive, so 0 is rejected here, while the prices and sums
            // checked below may be zero.
            if (source.Amount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(source.Amount), source.Amount, $"{source.Amount} should be non-negative.");
            }
            // Only null is rejected for MeasuringUnitName; an empty string passes.
            if (source.MeasuringUnitName == null)
            {
                throw new ArgumentNullException(nameof(source.MeasuringUnitName), $"{source.MeasuringUnitName} cannot be null.");
            }
            if (source.PriceWithoutVat < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(source.PriceWithoutVat), source.PriceWithoutVat, $"{source.PriceWithoutVat} should be non-negative.");
            }
            if (source.PriceWithVat < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(source.PriceWithVat), source.PriceWithVat, $"{source.PriceWithVat} should be non-negative.");
            }
            if (source.SumWithoutVat < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(source.SumWithoutVat), source.SumWithoutVat, $"{source.SumWithoutVat} should be non-negative.");
            }
            if (source.SumWithVat < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(source.SumWithVat), source.SumWithVat, $"{source.SumWithVat} should be non-negative.");
            }
            if (source.DiscountSum < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(source.DiscountSum), source.DiscountSum, $"{source.DiscountSum} should be non-negative.");
            }
            if (source.IncreaseSum < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(source.IncreaseSum), source.IncreaseSum, $"{source.IncreaseSum} should be non-negative.");
            }

            // Runs only after every check has passed. Without a TaxCategoryId the item gets a null
            // tax category. With one, the entity is fetched by that id from ServerEntities on the
            // ServiceFactory singleton.
            taxCategory = source.TaxCategoryId.HasValue
                ? CashServer.Services.ServiceFactory.Instance.ServerEntities.Get<CashServicesData.ITaxCategory>(source.TaxCategoryId.Value)
                : null;
        }
    }
}
