using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Extensions
{
    /// <summary>
    /// Расширения для <see cref="IDishOrderEntry"/>
    /// </summary>
    public static class IDishOrderEntryExtensions
    {
        /// <summary>
        /// Преобразование кодов продукта в список кодов к API-модели.
        /// </summary>
        /// <param name="orderEntry">Продукт</param>
        /// <returns>Список кодов к API-модели</returns>
        public static IReadOnlyList<IReadOnlyList<IxteMex.Api.Data.Orders.OrderItemIdentifierCode>> CodesConvertToApi(this IDishOrderEntry orderEntry)
        {
            // A null outer list stays null, while a null inner group becomes an empty read-only
            // list, so callers see null only for the whole collection.
            return orderEntry.Codes?.Select(c => c?.Select(i => i.ConvertToApi()).ToList().AsReadOnly() ?? new List<IxteMex.Api.Data.Orders.OrderItemIdentifierCode>().AsReadOnly()).ToList().AsReadOnly();
        }
    }
}
