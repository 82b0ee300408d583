using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// The order items of a column's blocks, flattened into separate items, in block order.
    /// </summary>
    public interface IKitchenBlocksColumnItemsCollection : IReadOnlyList<IKitchenOrderItemModel>
    {
    }
}
