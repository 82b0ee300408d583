/*
 * Converts VAT invoice line items between the server and API models. ConvertToApi copies the
 * fields and reduces the tax category to its Id, which is null when there is none. ConvertFromApi
 * first runs ValidateAndGetTaxCategory, which checks the API item against the caller's guest
 * predicate and value rules and resolves the tax category Id through ServiceFactory. Only then
 * does it build the server item, so invalid input throws before anything is created.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using Brarovo.Framework.Data;
using VatInvoiceOrderItem = IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Extension snippet for converting
    /// Brarovo.CashServer.Services.Data.VatInvoiceOrderItem to IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem
    /// </summary>
    internal static class VatInvoiceOrderItemExtensions
    {
        /// <summary>
        /// Converts a Brarovo.CashServer.Services.Data.VatInvoiceOrderItem instance
        /// to IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem instance.
        /// </summary>
        /// <param name="source">Source instance.</param>
        /// <returns>New conversion destination instance.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Validated by derived or child snippets.")]
        public static VatInvoiceOrderItem ConvertToApi(this Brarovo.CashServer.Services.Data.VatInvoiceOrderItem source)
        {
            // The null check still runs despite the suppressed analyzer warning, so a null source
            // throws ArgumentNullException.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // TaxCategoryId uses the null-conditional operator, so an item without a tax category
            // converts with a null Id instead of throwing.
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
        /// Converts a IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem instance
        /// to Brarovo.CashServer.Services.Data.VatInvoiceOrderItem instance.
        /// </summary>
        /// <param name="source">Source instance.</param>
        /// <param name="getGuestInOrder">Guest presence checking function..</param>
        /// <returns>New conversion destination instance.</returns>
        public static Brarovo.CashServer.Services.Data.VatInvoiceOrderItem ConvertFromApi(this VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (getGuestInOrder == null)
            {
                throw new ArgumentNullException(nameof(getGuestInOrder));
            }

            // Validation runs first and also yields the resolved tax category, so the constructor
            // below receives a checked item.
            source.ValidateAndGetTaxCategory(getGuestInOrder, out var taxCategory);

            // The server constructor is positional, with many decimal and string arguments next to
            // each other, so swapping two of them would still compile and silently mix values.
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
                taxCategory);
        }

        private static void ValidateAndGetTaxCategory(
            this VatInvoiceOrderItem source,
            Func<Guid, bool> getGuestInOrder,
            out ITaxCategory taxCategory)
        {
            // Repeats the caller's null checks, so this method keeps its own preconditions when
            // called elsewhere.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (getGuestInOrder == null)
            {
                throw new ArgumentNullException(nameof(getGuestInOrder));
            }

            // The caller decides what counts as a guest in the order; a false result rejects the
            // item and reports the offending GuestId.
            if (!getGuestInOrder(source.GuestId))
            {
                throw new ArgumentOutOfRangeException(nameof(source.GuestId), source.GuestId, $"Guest with id {source.GuestId} not found in order.");
            }

            // An empty Number is rejected as well as a null one, both with ArgumentNullException.
            if (string.IsNullOrEmpty(source.Number))
            {
                throw new ArgumentNullException(nameof(source.Number), $"{source.Number} cannot be null or empty.");
            }

            // Zero counts as invalid for Amount, unlike the price and sum checks below, which
            // accept zero and reject only negative values.
            if (source.Amount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(source.Amount), source.Amount, $"{source.Amount} should be non-negative.");
            }

            // Only null is rejected here, so an empty measuring unit name passes.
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

            // The tax category is looked up only when an Id is given; with no Id, the server item
            // gets a null tax category.
            taxCategory = source.TaxCategoryId.HasValue
                ? ServiceFactory.Instance.ServerEntities.Get<ITaxCategory>(source.TaxCategoryId.Value)
                : null;
        }
    }
}
