using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.PreliminaryOrders
{
    /// <summary>
    /// IPreliminaryOrder of plug-in API V5 (implemented by PreliminaryOrder).
    /// </summary>
    public interface IPreliminaryOrder : IEntity
    {
        DateTime CreateTime { get; }
        String Number { get; }
        String OriginName { get; }
        IReadOnlyList<IPreliminaryOrderProductItem> Products { get; }
    }
}
