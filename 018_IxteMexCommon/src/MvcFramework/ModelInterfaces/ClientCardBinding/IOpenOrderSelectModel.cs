/*
 * Picker over opened orders: Items is a read-only list to choose from, and Result holds the chosen
 * order.
 */
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ClientCardBinding
{
    public interface IOpenOrderSelectModel
    {
        IOpenedOrderInfoModel Result { get; set; }

        ReadOnlyCollection<IOpenedOrderInfoModel> Items { get; }
    }
}
