/*
 * Describes one visual block on a kitchen screen: its item group, a mutable collection of block
 * items, a height in WPF double units, and selection, header and child flags. It is IDisposable.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlock : IDisposable
    {
        IKitchenItemsGroupModel ItemsGroup { get; }
        ICollection<IKitchenBlockItemModel> Items { get; }
        /// <summary>
        /// A double, matching WPF layout sizes; IKitchenBlocksColumn.GetVerticalOffset also returns
        /// a double.
        /// </summary>
        double Height { get; }
        bool IsSelected { get; }
        bool HasHeader { get; }
        bool HasChild { get; }
    }
}
