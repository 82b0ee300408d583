/*
 * Converts VAT invoice order items between the server and API shapes. Going to the API copies
 * every field and reduces the tax category to its Id. Coming from the API first runs
 * ValidateAndGetTaxCategory, which checks the fields and resolves the tax category Id to a server
 * entity, then builds the server item from the validated values. The caller supplies a guest
 * lookup so the item can be checked against the order it belongs to.
 */
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using ServerVatInvoiceOrderItem = Brarovo.CashServer.Services.Data.VatInvoiceOrderItem;
using VatInvoiceOrderItem = IxteMex.Api.UI.VatInvoiceOrderItem;

namespace IxteMex.Api.V10.Extensions
{
    internal static class VatInvoiceOrderItemExtensions
    {
        /// <summary>
        /// TaxCategoryId is null when the server item has no tax category.
        /// </summary>
        public static VatInvoiceOrderItem ConvertToApi(this ServerVatInvoiceOrderItem source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            return new VatInvoiceOrderItem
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
                TaxCategoryId = source.TaxCategory?.Id
            };
        }
        /// <summary>
        /// getGuestInOrder must return true for the item's GuestId and is called once during
        /// validation. The constructor arguments are positional, so when editing, keep each one
        /// matched to its parameter.
        /// </summary>
        public static ServerVatInvoiceOrderItem ConvertFromApi(
            this VatInvoiceOrderItem source,
            Func<Guid, bool> getGuestInOrder)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (getGuestInOrder == null) throw new ArgumentNullException(nameof(getGuestInOrder));

            ITaxCategory taxCategory;
            ValidateAndGetTaxCategory(source, getGuestInOrder, out taxCategory);

            return new ServerVatInvoiceOrderItem(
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
        /// Runs the checks in a fixed order and stops at the first failure: guest in the order,
        /// non-empty Number, Amount above zero, and non-null MeasuringUnitName, with empty
        /// accepted. It then checks that the two prices, the two sums, DiscountSum and IncreaseSum
        /// are each at least zero. FullSumWithVat is passed through as given.
        /// </summary>
        private static void ValidateAndGetTaxCategory(
            this VatInvoiceOrderItem source,
            Func<Guid, bool> getGuestInOrder,
            out ITaxCategory taxCategory)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (getGuestInOrder == null) throw new ArgumentNullException(nameof(getGuestInOrder));

            if (!getGuestInOrder(source.GuestId))
            {
                throw new ArgumentOutOfRangeException(nameof(source.GuestId), source.GuestId, $"Guest with id {source.GuestId} not found in order.");
            }
            if (string.IsNullOrEmpty(source.Number))
            {
                throw new ArgumentNullException(nameof(source.Number), source.Number + " cannot be null or empty.");
            }
            // Zero is rejected too; an item with Amount 0 and otherwise valid fields throws here.
            if (source.Amount <= 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(source.Amount), source.Amount, $"{source.Amount} should be non-negative.");
            }
            if (source.MeasuringUnitName == null)
            {
                throw new ArgumentNullException(nameof(source.MeasuringUnitName), source.MeasuringUnitName + " cannot be null.");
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

            // The tax category is fetched by Id only after every check passes; with no Id it stays
            // null.
            taxCategory = source.TaxCategoryId.HasValue
                ? ServiceFactory.Instance.ServerEntities.Get<ITaxCategory>(source.TaxCategoryId.Value)
                : default;
        }
    }
}
