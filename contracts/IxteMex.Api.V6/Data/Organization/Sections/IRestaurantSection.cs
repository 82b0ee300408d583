using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization.Sections
{
    /// <summary>
    /// IRestaurantSection of plug-in API V6 (implemented by RestaurantSection).
    /// </summary>
    public interface IRestaurantSection : IEntity
    {
        string Name { get; }
        IReadOnlyList<ITable> Tables { get; }
        bool OrderItemCommentsEnabled { get; }
        bool OrderItemsGroupingEnabled { get; }
        bool KitchenCoursesEnabled { get; }
        IOrderType DefaultOrderType { get; }
    }
}
