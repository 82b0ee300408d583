/*
 * Short form of a closed order: close time, cashier, fiscal cheque numbers both as a list and as a
 * string, change, terminal, table number, section, waiter, order type and restaurant section.
 * InfoItems holds text lines, and FillInfoItems is the only method.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Краткая информация о закрытом заказе
    /// </summary>
    public interface IClosedOrderBaseModel : IOrderInfoModel, IEntity, IWithId<Guid>
    {
        #region Properties

        DateTime CloseTime { get; }
        string CashierName { get; }
        IList<int> FiscalChequeNumbers { get; }
        string FiscalChequeNumbersString { get; }
        decimal Change { get; }
        string TerminalName { get; }
        int TableNumber { get; }
        string SectionName { get; }
        string WaiterName { get; }
        IOrderType OrderType { get; }

        IRestaurantSection RestaurantSection { get; }

        ICollection<IClosedOrderInfoItemModel> InfoItems { get; }
        void FillInfoItems();

        #endregion
    }
}
