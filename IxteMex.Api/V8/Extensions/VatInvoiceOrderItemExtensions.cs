/*
 * Converts VAT invoice order items between the server model and the public API model. ConvertToApi
 * copies the fields one for one and reduces the tax category to its Guid id. ConvertFromApi first
 * runs ValidateAndGetTaxCategory, which checks the guest through a predicate the caller supplies,
 * checks the text and numeric fields, and loads the tax category by id from the server entities.
 * Only then does it call the server item's constructor, so a bad item throws before anything is
 * built.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V8.Extensions
{
    using UI = IxteMexApiV8::IxteMex.Api.UI;
    /// <summary>
    /// Методы-расширения для <see cref="VatInvoiceOrderItem"/>.
    /// </summary>
    internal static class VatInvoiceOrderItemExtensions
    {
        /// <summary>
        /// Конвертировать позицию счёта-фактуры в публичный тип позиции.
        /// </summary>
        /// <param name="source">Позиция.</param>
        /// <returns>Позиция публичного API.</returns>
        public static UI.VatInvoiceOrderItem ConvertToApi(this VatInvoiceOrderItem source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // The tax category is cast to IWithId<Guid> and read with a null-conditional, so an
            // item with no tax category gets a null TaxCategoryId.
            var result = new UI.VatInvoiceOrderItem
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
            return result;
        }

        /// <summary>
        /// Конвертировать позицию счёта-фактуры из публичного типа позиции.
        /// </summary>
        /// <param name="source">Позиция счёта-фактуры.</param>
        /// <param name="getGuestInOrder"> Функция для проверки, что гость с таким идентификатором присутствует в заказе.</param>
        /// <returns>Позиция сервера.</returns>
        public static VatInvoiceOrderItem ConvertFromApi(this UI.VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (getGuestInOrder == null)
                throw new ArgumentNullException(nameof(getGuestInOrder));

            ITaxCategory taxCategory;
            // Validation and the tax category lookup happen together, and the category comes back
            // through the out parameter for the constructor below.
            ValidateAndGetTaxCategory(source, getGuestInOrder, out taxCategory);

            // The arguments are positional and several share a numeric type, so their order (name,
            // guest, number, amount, unit, then prices, sums, full sum, discount, increase,
            // category) must match the constructor exactly.
            var result = new VatInvoiceOrderItem(
                source.Name, source.GuestId, source.Number, source.Amount, source.MeasuringUnitName,
                source.PriceWithoutVat, source.PriceWithVat, source.SumWithoutVat, source.SumWithVat,
                source.FullSumWithVat, source.DiscountSum, source.IncreaseSum, taxCategory);
            return result;
        }

        private static void ValidateAndGetTaxCategory(this UI.VatInvoiceOrderItem source, Func<Guid, bool> getGuestInOrder, out ITaxCategory taxCategory)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (getGuestInOrder == null)
                throw new ArgumentNullException(nameof(getGuestInOrder));

            // The guest check runs first and depends wholly on the caller's predicate; a guest id
            // for which it returns false throws with that id as the actual value.
            if (!getGuestInOrder(source.GuestId))
                throw new ArgumentOutOfRangeException(
                    nameof(source.GuestId),
                    source.GuestId,
                    string.Format("Guest with id {0} not found in order.", source.GuestId));
            // Both a null and an empty number are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(source.Number))
                throw new ArgumentNullException(
                    nameof(source.Number),
                    string.Format("{0} cannot be null or empty.", source.Number));
            // Amount must be strictly greater than zero: 0 and -1 are both rejected, while the
            // price and sum checks below still accept 0.
            if (source.Amount <= 0)
                throw new ArgumentOutOfRangeException(
                    nameof(source.Amount),
                    source.Amount,
                    string.Format("{0} should be non-negative.", source.Amount));
            // Only null is rejected here, so an empty unit name passes.
            if (source.MeasuringUnitName == null)
                throw new ArgumentNullException(
                    nameof(source.MeasuringUnitName),
                    string.Format("{0} cannot be null.", source.MeasuringUnitName));
            // Each price and sum may be zero but not negative; for example, a PriceWithoutVat of 0
            // passes and -0.01 throws.
            if (source.PriceWithoutVat < 0)
                throw new ArgumentOutOfRangeException(
                    nameof(source.PriceWithoutVat),
                    source.PriceWithoutVat,
                    string.Format("{0} should be non-negative.", source.PriceWithoutVat));
            if (source.PriceWithVat < 0)
                throw new ArgumentOutOfRangeException(
                    nameof(source.PriceWithVat),
                    source.PriceWithVat,
                    string.Format("{0} should be non-negative.", source.PriceWithVat));
            if (source.SumWithoutVat < 0)
                throw new ArgumentOutOfRangeException(
                    nameof(source.SumWithoutVat),
                    source.SumWithoutVat,
                    string.Format("{0} should be non-negative.", source.SumWithoutVat));
            if (source.SumWithVat < 0)
                throw new ArgumentOutOfRangeException(
                    nameof(source.SumWithVat),
                    source.SumWithVat,
                    string.Format("{0} should be non-negative.", source.SumWithVat));
            if (source.DiscountSum < 0)
                throw new ArgumentOutOfRangeException(
                    nameof(source.DiscountSum),
                    source.DiscountSum,
                    string.Format("{0} should be non-negative.", source.DiscountSum));
            if (source.IncreaseSum < 0)
                throw new ArgumentOutOfRangeException(
                    nameof(source.IncreaseSum),
                    source.IncreaseSum,
                    string.Format("{0} should be non-negative.", source.IncreaseSum));

            // The server entities are queried only when an id is present; with no id, the item is
            // built with a null tax category.
            taxCategory = source.TaxCategoryId.HasValue
                              ? ServiceFactory.Instance.ServerEntities.Get<ITaxCategory>(source.TaxCategoryId.Value)
                              : null;
        }
    }
}
