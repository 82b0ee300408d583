extern alias IxteMexApiV10;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using CommonOrderItemIdentifierCode = Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode;
using IDishOrderEntry = Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Содержит методы расширения класса "IDishOrderEntry" для версии API 10 preview 2.
    /// </summary>
    public static class IDishOrderEntryExtensions
    {
        /// <summary>
        /// Конвертирует коды элемента заказа к представлению API.
        /// </summary>
        /// <param name="orderEntry">Элемент заказа.</param>
        /// <returns>Возвращает структурированную коллекцию из кодов.</returns>
        public static IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> CodesConvertToApi(this IDishOrderEntry orderEntry)
        {
            // A null Codes yields null rather than an empty list, while a null inner group becomes
            // an empty list, so the outer count always matches the source groups.
            return orderEntry.Codes?.Select(i => i?.Select(j => j.ConvertToApi()).ToList().AsReadOnly() ?? new List<OrderItemIdentifierCode>().AsReadOnly()).ToList().AsReadOnly();
        }
    }
}
