using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    /// <summary>
    /// PreliminaryOrder as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IPreliminaryOrder : IEntity
    {
        DateTime CreateTime { get; }
        string Number { get; }
        string OriginName { get; }
        IReadOnlyList<IPreliminaryOrderProductItem> Products { get; }
    }
}
