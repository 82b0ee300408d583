using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Скидка, применение которой основано на суммах   
    /// Ввида: "X грн на категории Y" или "X% с категории Y"  
    /// </summary>
    public interface IDiscountBySum : IDiscountKind
    {
        /// <summary>
        /// Группы блюд на котороые действует данная скидка, пустой список означает, что скидка не категорийная
        /// </summary>
        HashSet<IProductCategory> ProductCategories { get; }
    }
}
