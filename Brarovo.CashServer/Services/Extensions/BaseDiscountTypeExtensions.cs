using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Extensions
{
    /// <summary>
    /// Classification and activity checks for discount types; every public method throws on a null
    /// type.
    /// </summary>
    public static class BaseDiscountTypeExtensions
    {
        /// <summary>
        /// Признак того, что скидочный тип не удален, активный, и период содержит текущее время.
        /// </summary>
        public static bool IsActive(this IBaseDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException(nameof(discountType));
            // Active means not deleted, flagged active and inside its period at the local time of
            // the call, so the result can change between calls.
            return !discountType.Deleted && discountType.IsActive && discountType.IsInPeriod();
        }

        private static bool IsInPeriod(this IBaseDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException("discountType");
            // A periodical type with no period set is never in period.
            return !discountType.IsPeriodical || (discountType.DiscountPeriod != null && discountType.DiscountPeriod.ContainsTime(DateTime.Now));
        }

        /// <summary>
        /// Child items of order entry should have detailed discount in precheque
        /// </summary>
        public static bool ShouldBeDetailedInPrecheque(this IBaseDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException("discountType");
            var cardDiscountType = discountType as ICardDiscountType;
            if (cardDiscountType != null)
                return cardDiscountType.PrintDetailedInPrecheque;
            // Flyer types are always detailed, card types follow their own flag and every other
            // type is not.
            return discountType is IFlyerDiscountType;
        }

        /// <summary>
        /// Признак того, что тип скидки задаёт гибкую сумму скидки.
        /// </summary>
        public static bool DiscountByFlexibleSum(this IBaseDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException("discountType");
            var cardDiscountType = discountType as ICardDiscountType;
            return cardDiscountType != null && (cardDiscountType.DiscountKind is IDiscountByFlexibleSum);
        }

        /// <summary>
        /// Признак того, что тип скидки задаёт сумму скидки.
        /// </summary>
        public static bool DiscountBySum(this IBaseDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException("discountType");
            var cardDiscountType = discountType as ICardDiscountType;
            return cardDiscountType != null && (cardDiscountType.DiscountKind is IDiscountBySum);
        }

        /// <summary>
        /// Признак того, что тип скидки применяется по карте.
        /// </summary>
        public static bool CanApplyByDiscountCard(this IBaseDiscountType discountType)
        {
            if (discountType == null) 
                throw new ArgumentNullException(nameof(discountType));

            return discountType is ICardDiscountType;
        }
        /// <summary>
        /// Тип скидки может применяться к отдельным блюдам заказа
        /// </summary>
        public static bool CanApplySelectively(this IBaseDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException("discountType");
            var cardDiscountType = discountType as ICardDiscountType;
            return cardDiscountType != null && cardDiscountType.CanBeAppliedSelectively;
        }

        // Скидка указанного типа - предопределённая "Карта лояльности braratro".
        public static bool IsDefaultBraratroCard51(this ICardDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException(nameof(discountType));

            // Matches only the predefined type by id; IsBraratroCard51 below goes by the card flag
            // instead.
            return discountType.Id == PredefinedGuids.DISCOUNT_CARD_TYPE_BRARATRO_CARD5.Id;
        }

        // Скидка указанного типа - "Карта лояльности braratro".
        public static bool IsBraratroCard51(this IBaseDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException(nameof(discountType));
            var cardDiscount = discountType as ICardDiscountType;
            return cardDiscount != null && cardDiscount.IsBraratroCard51Discount;
        }
    }
}
