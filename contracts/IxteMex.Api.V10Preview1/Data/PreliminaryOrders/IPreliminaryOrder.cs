using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrder : IEntity
    {
        DateTime CreateTime { get; }
        string Number { get; }
        string OriginName { get; }
        IReadOnlyList<IPreliminaryOrderProductItem> Products { get; }
    }
}
