/*
 * One screen column: a mutable collection of blocks, a separate item collection, and a method that
 * returns where a given block starts.
 */
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlocksColumn
    {
        ICollection<IKitchenBlock> Blocks { get; }

        IKitchenBlocksColumnItemsCollection SeparateOrderItems { get; }

        /// <summary>
        /// Returns a double offset for a block in this column, matching the double heights of the
        /// blocks.
        /// </summary>
        double GetVerticalOffset(IKitchenBlock block);
    }
}
