using System;

namespace Brarovo.CashServer.Services.Data.PriceList
{
    /// <summary>
    /// Информация о запросе прайса на клиенте
    /// </summary>
    public interface IPriceListRequestInfo
    {
        /// <summary>
        /// Ревизия
        /// </summary>
        Int32 Revision { get; }

        /// <summary>
        /// Дата прайса (не null, если клиент запрашивает элемент за конкретную дату)
        /// </summary>
        DateTime? Date { get; }
    }
}
