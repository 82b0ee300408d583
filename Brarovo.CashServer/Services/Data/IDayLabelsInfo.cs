using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Класс предоставлющий втупой доступ к суточным ярлыкам заказа
    /// Индекс принимать как 0,1,2,3, в отличии от  печати, на кроссплатформе печать ведется по 1,2,3,4
    /// </summary>
    public interface IDayLabelsInfo
    {
        /// <summary>
        /// IDayLabelsInfo[index] 
        /// </summary>
        /// <param name="pageIndex">Индекс страницы, принимается равным 0,1,2,3 в противоположность индексу печати</param>
        /// <returns></returns>
        IReadOnlyCollection<ILabel> this[int pageIndex] { get; }
    }
}
