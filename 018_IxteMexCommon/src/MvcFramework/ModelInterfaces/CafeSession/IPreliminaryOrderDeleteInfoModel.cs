/*
 * Row for a preliminary order at session close; IsToDelete holds the choice to delete that order.
 */
using System;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IPreliminaryOrderDeleteInfoModel
    {
        DateTime CreateTime { get; }

        String Number { get; }

        IPreliminaryOrder PreliminaryOrder { get; }

        Boolean IsToDelete { get; set; }
    }
}
