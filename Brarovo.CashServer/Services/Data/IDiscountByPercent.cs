using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Скидка в процентах
    /// </summary>
    public interface IDiscountByPercent : IDiscountKind
    {
        /// <summary>
        /// сама скидка
        /// </summary>
        decimal Percent { get; }

        /// <summary>
        /// для категорийной скидки, список категорий и соответствующий им процент скидки
        /// Может быть пустым
        /// </summary>
        Dictionary<IProductCategory, decimal> CategoryToPercent { get; }
    }
}
