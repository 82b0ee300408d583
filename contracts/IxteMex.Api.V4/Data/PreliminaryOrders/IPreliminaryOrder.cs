using System;
using System.Collections.Generic;
using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.PreliminaryOrders
{
    /// <summary>
    /// IPreliminaryOrder of plug-in API V4 (implemented by PreliminaryOrder).
    /// </summary>
    public interface IPreliminaryOrder : IEntity
    {
        DateTime CreateTime { get; }
        string Number { get; }
        string OriginName { get; }
        List<IPreliminaryOrderItemProduct> Products { get; }
    }
}
