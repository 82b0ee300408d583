namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Гибкая скидка в виде фиксированного размера
    /// </summary>
    public interface IDiscountByFlexibleSum : IDiscountBySum
    {
        /// <summary>
        /// Является ли скидкой, либо наценкой 
        /// </summary>
        bool IsDiscount { get; }
    }
}
