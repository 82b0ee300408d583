namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Тип расчета скидки (<see cref="IDiscountByPercent"/>; <see cref="IDiscountBySum"/>; <see cref="IDiscountByFixedSum"/>; <see cref="IDiscountByFlexibleSum"/>)
    /// </summary>
    public interface IDiscountKind
    {
        /// <summary>
        /// Категорийная скидка или нет
        /// </summary>
        bool IsCategorized { get; }
    }
}
