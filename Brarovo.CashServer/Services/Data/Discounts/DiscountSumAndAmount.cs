namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// Сумма и количество скидки
    /// </summary>
    public sealed class DiscountSumAndAmount
    {
        /// <summary>
        /// Private constructor for creating the object before properties are filled in.
        /// </summary>
        private DiscountSumAndAmount()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="sum">Сумма скидки</param>
        /// <param name="amount">Количество скидки</param>
        public DiscountSumAndAmount(decimal sum, decimal amount)
        {
            DiscountSum = sum;
            DiscountAmount = amount;
        }

        /// <summary>
        /// Сумма скидки
        /// </summary>
        public decimal DiscountSum { get; private set; }

        /// <summary>
        /// Количество скидки
        /// </summary>
        public decimal DiscountAmount { get; private set; }

        /// <summary>
        /// Неявный конвертер в кортеж
        /// </summary>
        public static implicit operator (decimal, decimal)(DiscountSumAndAmount source)
        {
            return (source.DiscountSum, source.DiscountAmount);
        }
    }
}
