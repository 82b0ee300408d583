using System.Collections.Generic;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrder of plug-in API V4 (implemented by KitchenOrder).
    /// </summary>
    public interface IKitchenOrder : IEntity
    {
        int Number { get; }
        ITable Table { get; }
        IUser Waiter { get; }
        List<IKitchenOrderItemProduct> Items { get; }
    }
}
