using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Элемент прайс-листа
    /// </summary>
    public interface IPriceListItem
    {
        /// <summary>
        /// Id блюда
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Цена
        /// </summary>
        decimal? Price { get; }

        /// <summary>
        /// Включено ли блюдо в меню
        /// </summary>
        bool IsIncludedInMenu { get; }

        /// <summary>
        /// Является ли блюдо товаром флаэр-программы.
        /// </summary>
        bool IsFlyerProgram { get; }

        /// <summary>
        /// Цены по меню-категориям
        /// </summary>
        IDictionary<Guid, decimal> PricesByCategories { get; }

        /// <summary>
        /// IsIncludedInMenu-флаги по меню-категориям
        /// </summary>
        IDictionary<Guid, bool> IsIncludedInMenuByCategories { get; }
    }
}
