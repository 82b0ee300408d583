using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    /// <summary>
    /// Информация о партии блюда
    /// </summary>
    public sealed class ProductBatch
    {
        /// <summary>
        /// Время приготовления
        /// </summary>
        private readonly DateTime cookingTime;

        /// <summary>
        /// Нераспределенное количество
        /// </summary>
        private readonly decimal amount;

        // предотвращение заполнения полей дефолтными значениями
        private ProductBatch()
        {
        }

        /// <summary>
        /// Создает экземпляр <see cref="ProductBatch"/>
        /// </summary>
        /// <param name="cookingTime">Время приготовления</param>
        /// <param name="amount">Нераспределенное количество</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="amount"/></b> не положительное число.
        /// <b><paramref name="amount"/></b> больше, чем 3 знака после запятой.
        /// </exception>
        internal ProductBatch(DateTime cookingTime, decimal amount)
        {
            // A batch with zero amount must not exist; callers remove the batch from the list
            // instead of decreasing it to zero.
            if (amount <= decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be positive value.");
            // Same 3-place rule as printed items, so a batch amount and any amount distributed
            // from it stay comparable without rounding.
            if (amount - decimal.Round(amount, 3) != decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount has more than 3 decimal places.");

            this.cookingTime = cookingTime;
            this.amount = amount;
        }

        /// <summary>
        /// Время приготовления
        /// </summary>
        public DateTime CookingTime => cookingTime;

        /// <summary>
        /// Нераспределенное количество
        /// </summary>
        public decimal Amount => amount;

        /// <summary>
        /// Уменьшенный на <paramref name="subtrahendAmount"/> экземпляр <see cref="ProductBatch"/>
        /// </summary>
        /// <param name="subtrahendAmount">Уменьшаемое количество</param>
        /// <exception cref="ArgumentOutOfRangeException"><b><paramref name="subtrahendAmount"/></b> не положительное число.
        /// <b><paramref name="subtrahendAmount"/></b> больше, чем 3 знака после запятой.
        /// Результирующее значение <see cref="ProductBatch.amount"/> не положительное число
        /// (<paramref name="subtrahendAmount"/> больше или равно <see cref="ProductBatch.amount"/>).</exception>
        internal ProductBatch DecreaseAmount(decimal subtrahendAmount)
        {
            if (subtrahendAmount <= decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount),
                    subtrahendAmount, "Amount must be positive value.");
            if (subtrahendAmount - decimal.Round(subtrahendAmount, 3) != decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount),
                    subtrahendAmount, "Amount has more than 3 decimal places.");

            // нельзя допустить равенство остатка нулю, так как при распределении партии ноль будет считать отсутствием в партии
            if (subtrahendAmount >= amount)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount),
                    subtrahendAmount, "Result amount must be positive value.");

            // A strictly smaller positive amount is guaranteed here, since a subtrahend equal to
            // the amount was rejected above.
            return new ProductBatch(cookingTime, amount - subtrahendAmount);
        }

        /// <summary>
        /// Объединение с указанной партией в новый экземпляр <see cref="ProductBatch"/>
        /// </summary>
        /// <param name="batch">Партия, с которой следует объединиться</param>
        /// <exception cref="ArgumentNullException"><b><paramref name="batch"/></b> == <b>null</b>.</exception>
        /// <exception cref="ArgumentException">Времена приготовления партий не совпадают.</exception>
        internal ProductBatch MergeWith(ProductBatch batch)
        {
            if (batch == null)
                throw new ArgumentNullException(nameof(batch));
            // Batches are identified by cooking time alone, so only batches with the same time may
            // be summed; for example, 2 and 3 at the same time give 5.
            if (batch.cookingTime != cookingTime)
                throw new ArgumentException("Cannot merge batches with different cooking time.", nameof(batch));

            // The merged amount is not rounded again, because two values with at most 3 places sum
            // to at most 3 places.
            return new ProductBatch(cookingTime, amount + batch.amount);
        }
    }
}
