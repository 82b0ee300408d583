using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface IRestaurantSection : IEntity
    {
        IOrderType DefaultOrderType { get; }
        IPriceCategory DefaultPriceCategory { get; }
        bool KitchenCoursesEnabled { get; }
        string Name { get; }
        bool OrderItemCommentsEnabled { get; }
        bool OrderItemsGroupingEnabled { get; }
        IReadOnlyList<ITable> Tables { get; }
        ITerminalsGroup TerminalsGroup { get; }
        Guid Id { get; }
    }
}
