using System;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    /// <summary>
    /// Информация о распределенном отпечатанном продукте
    /// </summary>
    public sealed class DistributedReleasedProduct
    {
        /// <summary>
        /// Id отпечатанного продукта
        /// </summary>
        private readonly Guid id;

        /// <summary>
        /// Время приготовления распределенного продукта
        /// </summary>
        private readonly DateTime cookingTime;

        /// <summary>
        /// Количество распределенного продукта
        /// </summary>
        private readonly decimal amount;

        // предотвращение заполнения полей дефолтными значениями
        private DistributedReleasedProduct()
        {
        }

        /// <summary>
        /// Создает экземпляр <see cref="DistributedReleasedProduct"/>
        /// </summary>
        /// <param name="id">Id отпечатанного продукта</param>
        /// <param name="cookingTime">Время приготовления распределенного продукта</param>
        /// <param name="amount">Количество распределенного продукта</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="amount"/></b> не положительное число.
        /// <b><paramref name="amount"/></b> больше, чем 3 знака после запятой.
        /// </exception>
        internal DistributedReleasedProduct(Guid id, DateTime cookingTime, decimal amount)
        {
            // Zero is rejected because distribution treats a zero amount as absence from the list,
            // so a stored item always holds a positive quantity.
            if (amount <= decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be positive value.");
            // Amounts are kept to at most 3 decimal places; 1.2345 minus its rounding 1.235 is
            // nonzero and is rejected, while 1.2300 passes.
            if (amount - decimal.Round(amount, 3) != decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount has more than 3 decimal places.");

            // Id links this share to the printed item, which lets ReturnProduct find every share
            // of one item.
            this.id = id;
            this.cookingTime = cookingTime;
            this.amount = amount;
        }

        /// <summary>
        /// Id отпечатанного продукта
        /// </summary>
        internal Guid Id => id;

        /// <summary>
        /// Время приготовления распределенного продукта
        /// </summary>
        public DateTime CookingTime => cookingTime;

        /// <summary>
        /// Количество распределенного продукта
        /// </summary>
        public decimal Amount => amount;

        /// <summary>
        /// Уменьшенный на <paramref name="subtrahendAmount"/> экземпляр <see cref="DistributedReleasedProduct"/>
        /// </summary>
        /// <param name="subtrahendAmount">Уменьшаемое количество</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="subtrahendAmount"/></b> не положительное число.
        /// <b><paramref name="subtrahendAmount"/></b> больше, чем 3 знака после запятой.
        /// Результирующее значение <see cref="DistributedReleasedProduct.amount"/> не положительное число
        /// (<paramref name="subtrahendAmount"/> больше или равно <see cref="DistributedReleasedProduct.amount"/>).
        /// </exception>
        internal DistributedReleasedProduct DecreaseAmount(decimal subtrahendAmount)
        {
            if (subtrahendAmount <= decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount),
                    subtrahendAmount, "Amount must be positive value.");
            // The subtrahend must have at most 3 decimal places, so the difference also stays
            // within 3 places.
            if (subtrahendAmount - decimal.Round(subtrahendAmount, 3) != decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount),
                    subtrahendAmount, "Amount has more than 3 decimal places.");

            // нельзя допустить равенство остатка нулю, так как при распределении партии ноль будет считать отсутствием в партии
            if (subtrahendAmount >= amount)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount),
                    subtrahendAmount, "Result amount must be positive value.");

            // A new instance is returned rather than changing this one, so lists that still hold
            // the old instance keep seeing its old amount.
            return new DistributedReleasedProduct(id, cookingTime, amount - subtrahendAmount);
        }
    }
}
