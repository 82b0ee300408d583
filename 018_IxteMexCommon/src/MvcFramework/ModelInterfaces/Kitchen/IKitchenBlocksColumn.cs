/*
 * A column of kitchen blocks and its separate order items, with a lookup that gives the vertical
 * offset of a given block.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlocksColumn
    {
        ICollection<IKitchenBlock> Blocks { get; }
        IKitchenBlocksColumnItemsCollection SeparateOrderItems { get; }
        double GetVerticalOffset(IKitchenBlock block);
    }
}
