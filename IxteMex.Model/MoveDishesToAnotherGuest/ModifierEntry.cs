using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    /// <summary>
    /// Свойства для отображения модификатора блюда.
    /// </summary>
    internal struct ModifierEntry : IEquatable<ModifierEntry>
    {
        private readonly Guid dishId;
        private readonly string name;
        private readonly decimal amount;
        private readonly decimal relativeAmount;
        private readonly decimal relativeCost;
        private readonly decimal price;
        private readonly bool isAmountIndependentOfParentAmount;
        private readonly bool hasDiscounts;

        /// <summary>
        ///  Имя.
        /// </summary>
        public string Name => name;

        /// <summary>
        /// Количество по умолчанию в блюде.
        /// </summary>
        public decimal Amount => amount;

        /// <summary>
        /// Количество в блюде.
        /// </summary>
        public decimal RelativeAmount => relativeAmount;

        /// <summary>
        /// Цена.
        /// </summary>
        public decimal Price => price;

        /// <summary>
        /// Определяет, зависит ли <see cref="RelativeAmount"/> от количества в родительском элементе.
        /// </summary>
        public bool IsAmountIndependentOfParentAmount => isAmountIndependentOfParentAmount;

        /// <summary>
        /// Стоимость с учетом количества в блюде.
        /// </summary>
        public decimal RelativeCost => relativeCost;

        /// <summary>
        /// Показывает, есть ли скидки на данное блюдо.
        /// </summary>
        public bool HasDiscounts => hasDiscounts;

        public ModifierEntry(IChoiceBindingEntry entry, decimal parentAmount, IOrderEntryPrices itemPrice, decimal discount)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            if (itemPrice == null)
                throw new ArgumentNullException(nameof(itemPrice));

            dishId = entry.Dish.Id;
            name = entry.GetEntryLocalizedName();
            amount = entry.Amount;
            relativeAmount = entry.CalculateRelativeAmount(parentAmount);
            // The cost is spread per unit of parent: a cost of 30 with a parent amount of 3 gives
            // 10. A parentAmount of 0 throws DivideByZeroException.
            relativeCost = itemPrice.Cost / parentAmount;
            price = itemPrice.Price;
            isAmountIndependentOfParentAmount = entry.IsAmountIndependentOfParentAmount();
            // Only the presence of a discount is kept, not its size, so any non-zero value,
            // negative included, sets the flag.
            hasDiscounts = discount != decimal.Zero;
        }

        public bool Equals(ModifierEntry other)
        {
            // Two entries are equal when they have the same dish, the same relative amount and the
            // same price. The name, cost, default amount and discount flag are not compared.
            return dishId == other.dishId && RelativeAmount == other.RelativeAmount && price == other.price;
        }
    }
}
