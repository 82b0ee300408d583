/*
 * Converts VAT invoice lines between the server model and the API model. ConvertToApi copies each
 * field and reduces the tax category to its id. ConvertFromApi first runs
 * ValidateAndGetTaxCategory, which throws on invalid input and resolves the tax category from
 * server entities, and only then calls the server constructor, so an invalid line never produces
 * an object. The caller supplies a callback deciding whether the guest id belongs to the order.
 */
extern alias IxteMexApiV9;
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

using V9Data = IxteMexApiV9::IxteMex.Api.UI;

namespace IxteMex.Api.V9.Extensions
{
	internal static class VatInvoiceOrderItemExtensions
	{
		public static V9Data.VatInvoiceOrderItem ConvertToApi(this VatInvoiceOrderItem source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			var result = new V9Data.VatInvoiceOrderItem();
			result.GuestId = source.GuestId;
			result.Amount = source.Amount;
			result.PriceWithoutVat = source.PriceWithoutVat;
			result.PriceWithVat = source.PriceWithVat;
			result.SumWithoutVat = source.SumWithoutVat;
			result.SumWithVat = source.SumWithVat;
			result.FullSumWithVat = source.FullSumWithVat;
			result.DiscountSum = source.DiscountSum;
			result.IncreaseSum = source.IncreaseSum;
			result.MeasuringUnitName = source.MeasuringUnitName;
			result.Name = source.Name;
			result.Number = source.Number;
			// A line with no tax category gets a null TaxCategoryId.
			result.TaxCategoryId = source.TaxCategory?.Id;

			return result;
		}

		public static VatInvoiceOrderItem ConvertFromApi(this V9Data.VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			if (getGuestInOrder == null)
			{
				throw new ArgumentNullException(nameof(getGuestInOrder));
			}
			
			// Throws on the first invalid field, in which case no item is created.
			ValidateAndGetTaxCategory(source, getGuestInOrder, out var taxCategory);

			// The constructor takes the fields in a different order from the API type, with the
			// resolved tax category last.
			return new VatInvoiceOrderItem(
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

		private static void ValidateAndGetTaxCategory(this V9Data.VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder, out ITaxCategory taxCategory)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			if (getGuestInOrder == null)
			{
				throw new ArgumentNullException(nameof(getGuestInOrder));
			}

			// Membership is decided entirely by the caller's callback; this method has no view of
			// the order itself.
			if (!getGuestInOrder(source.GuestId))
			{
				throw new ArgumentOutOfRangeException(nameof(source.GuestId), source.GuestId, $"Guest with id {source.GuestId} not found in order.");
			}

			// Checks run in this order and stop at the first failure, so a line with both an
			// unknown guest and an empty number reports the guest.
			if (string.IsNullOrEmpty(source.Number))
			{
				throw new ArgumentNullException(nameof(source.Number), $"{source.Number} cannot be null or empty.");
			}

			// Amount must be strictly positive: 0 is rejected here, while the prices and sums
			// below accept 0 and reject only negatives, so PriceWithVat 0 passes.
			if (source.Amount <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(source.Amount), source.Amount, $"{source.Amount} should be non-negative.");
			}

			// Only null is rejected; an empty unit name passes.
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

			// Only a present id triggers a server lookup; without one the line carries no tax
			// category.
			taxCategory = source.TaxCategoryId.HasValue ? ServiceFactory.Instance.ServerEntities.Get<ITaxCategory>(source.TaxCategoryId.Value) : null;
		}
	}
}
