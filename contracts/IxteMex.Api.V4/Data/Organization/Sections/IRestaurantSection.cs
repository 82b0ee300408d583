using System.Collections.Generic;
using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization.Sections
{
    /// <summary>
    /// IRestaurantSection of plug-in API V4 (implemented by RestaurantSection).
    /// </summary>
    public interface IRestaurantSection : IEntity
    {
        string Name { get; }
        List<ITable> Tables { get; }
        bool OrderItemCommentsEnabled { get; }
        bool OrderItemsGroupingEnabled { get; }
        bool KitchenCoursesEnabled { get; }
        IOrderType DefaultOrderType { get; }
    }
}
