namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Скидка в виде фиксированного размера
    /// </summary>
    public interface IDiscountByFixedSum : IDiscountBySum
    {
        /// <summary>
        /// Fixed discount amount.
        /// </summary>
        decimal Sum { get; } 
    }
}
