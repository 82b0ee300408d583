/*
 * Extension methods read the settings of an ordered dish or modifier entry and decide whether it
 * should be hidden or still needs a commodity mark. Settings come through GetBinding: an entry
 * without a parent group modifier uses its simple binding, and any other entry uses its child
 * binding. Either.Case then applies the lambda for whichever side is set. The hiding checks turn
 * the entry's amount into an amount per parent unit with CalculateRelativeAmount and compare it
 * with the default amount.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Helpers;
namespace Brarovo.CashServer.Services.Extensions
{
    public static class ChoiceBindingEntryExtensions
    {
        public static bool IsDeleted(this IChoiceBindingEntry modifier)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            // Any non-null DeletionMethod counts as deleted, whatever its value.
            return modifier.DeletionMethod != null;
        }

        public static int GetMinimumAmount(this IChoiceBindingEntry modifier)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            // The two lambdas read a property of the same name, but on two distinct binding
            // interfaces, so each side of the Either needs its own.
            return modifier.GetBinding().Case(
                binding => binding.MinimumAmount,
                binding => binding.MinimumAmount);
        }

        public static bool IsAmountIndependentOfParentAmount(this IChoiceBindingEntry modifier)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            return modifier.GetBinding().Case(
                x => x.AmountIndependentOfParentAmount,
                x => x.AmountIndependentOfParentAmount);
        }

        public static bool GetCookWithMainDish(this IChoiceBindingEntry modifier)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");
            return
                modifier.GetBinding().Case(
                    x => x.CookWithMainDish,
                    x => x.CookWithMainDish);
        }

        public static IRestaurantSection GetCookingPlace(this IChoiceBindingEntry modifier)
        {
            // There is no guard here, but GetBinding throws ArgumentNullException for a null entry
            // anyway.
            return modifier.GetBinding().Case(
                x => x.CookingPlace,
                x => x.CookingPlace);
        }

        public static ICookingPlaceType GetCookingPlaceType(this IChoiceBindingEntry modifier)
        {
            return modifier.GetBinding().Case(
                x => x.CookingPlaceType,
                x => x.CookingPlaceType);
        }

        /// <summary>
        /// Проверяет заказана ли добавка по умолчанию
        /// </summary>
        /// <param name="choiceBindingEntry">Блюдо/Модификатор его исходный заказ</param>
        /// <param name="parentAmount">Количество блюда в смежном заказе (количество корневого блюда, если это не модификатор, количество родительского модификатора в противном случае)</param>
        /// <param name="defaultAmount">Количество модификатора по умолчанию</param>
        /// <returns>true если модификатор заказан в количестве по умолчанию, false иначе</returns>
        public static bool IsModifierThatMustBeHidden(this IChoiceBindingEntry choiceBindingEntry, decimal parentAmount, int defaultAmount)
        {
            if (choiceBindingEntry == null)
                throw new ArgumentNullException("choiceBindingEntry");
            if (parentAmount <= decimal.Zero)
                throw new ArgumentOutOfRangeException("parentAmount", parentAmount, "parentAmount must be positive");

            if (choiceBindingEntry == null)
                throw new ArgumentNullException("choiceBindingEntry");

            // Only entries with a child binding can be hidden; an entry bound only by a simple
            // binding always returns false.
            if (choiceBindingEntry.ChildChoiceBinding == null)
                return false;

            if (!choiceBindingEntry.ChildChoiceBinding.HideIfDefaultAmount)
                return false;

            // Example: the parent amount is 2 and the entry amount is 4, with the amount dependent
            // on the parent. The relative amount is 4 / 2 = 2, so with a default amount of 2 the
            // modifier is hidden.
            return choiceBindingEntry.CalculateRelativeAmount(parentAmount) == defaultAmount;
        }

        public static int CalculateRelativeAmount(this IChoiceBindingEntry modifier, decimal parentAmount)
        {
            // A null entry yields 0 rather than throwing.
            if (modifier == null)
                return 0;

            if (modifier.IsAmountIndependentOfParentAmount())
                return (int)modifier.Amount;

            // The decimal quotient is truncated toward zero by the int cast, so 5 / 2 = 2.5
            // becomes 2. A zero parentAmount would throw DivideByZeroException; both hiding checks
            // reject non-positive values before calling this.
            return (int)(modifier.Amount / parentAmount);
        }

        public static bool IsPayFreeModifierThatMustBeHidden(this IChoiceBindingEntry choiceBindingEntry, decimal parentAmount, decimal cost, int defaultAmount)
        {
            if (choiceBindingEntry == null)
                throw new ArgumentNullException("choiceBindingEntry");
            if (parentAmount <= decimal.Zero)
                throw new ArgumentOutOfRangeException("parentAmount", parentAmount, "parentAmount must be positive");

            // Hidden only when the cost is exactly zero and the default-amount rule above also
            // holds.
            return cost == decimal.Zero &&
                   choiceBindingEntry.IsModifierThatMustBeHidden(parentAmount, defaultAmount);
        }

        public static TimeSpan GetCookingRequiredTime(this IChoiceBindingEntry choiceBindingEntry, bool isTimePeak)
        {
            if (choiceBindingEntry == null)
                throw new ArgumentNullException("choiceBindingEntry");

            // Peak-time handling and the time itself come from CookingTimeHelper, using the
            // entry's dish and the cooking place type from its binding.
            return CookingTimeHelper.GetCookingRequiredTime(isTimePeak, choiceBindingEntry.Dish, choiceBindingEntry.GetCookingPlaceType());
        }

        public static Either<IFixedSimpleChoiceBinding, IFixedChildChoiceBinding>
            GetBinding(this IChoiceBindingEntry modifier)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            // Left holds the simple binding and Right the child binding; the choice depends only
            // on ParentGroupModifer, not on which binding is non-null.
            return modifier.ParentGroupModifer == null
                ? Either<IFixedSimpleChoiceBinding, IFixedChildChoiceBinding>.
                    CreateLeft(modifier.SimpleChoiceBinding)
                : Either<IFixedSimpleChoiceBinding, IFixedChildChoiceBinding>.
                    CreateRight(modifier.ChildChoiceBinding);
        }

        public static bool IsHideIfDefaultAmountEnabled(this IChoiceBindingEntry choiceBindingEntry)
        {
            if (choiceBindingEntry == null)
                throw new ArgumentNullException("choiceBindingEntry");

            // False when there is no child binding.
            return choiceBindingEntry.ChildChoiceBinding?.HideIfDefaultAmount ?? false;
        }

        public static bool CanSetMarkButIsNotMarked(this IChoiceBindingEntry modifier)
        {
            // Entries whose dish cannot carry a mark, or whose mark scanning was skipped, never
            // count as missing a mark.
            if (!modifier.Dish.CanSetMark() || modifier.IsCommodityMarkScanningSkipped) return false;

            if (!ServiceFactory.Instance.License.IsMultiQtyMarksActive)
            {
                // Without the multi-quantity marks license, one CommodityMark is enough, whatever
                // the amount.
                return modifier.CommodityMark == null;
            }

            // Flattens the codes of every unit, counting a null unit or a null Codes list as zero
            // codes. Example: Amount 3 with units [[a, b], null] gives 2 codes, and 2 < 3 means a
            // mark is still missing.
            var actualCodesCount = modifier.Codes?.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>()).Count() ?? 0;
            return actualCodesCount < modifier.Amount;
        }

        public static string ToLogString(this IChoiceBindingEntry choiceBindingEntry)
        {
            // Formats as "name (id)" for log messages.
            return $"{choiceBindingEntry.GetEntryName()} ({choiceBindingEntry.Id})";
        }
    }
}
