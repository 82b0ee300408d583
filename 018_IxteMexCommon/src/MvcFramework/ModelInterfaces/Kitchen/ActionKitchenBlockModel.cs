using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Model of separate block in the <see cref="IKitchenScreenModel"/> list for Action printing place.
    /// </summary>
    public sealed class ActionKitchenBlockModel : IKitchenBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionKitchenBlockModel"/> class.
        /// </summary>
        /// <param name="itemsGroup">Kitchen items group model.</param>
        /// <param name="items">Collection of block item models.</param>
        public ActionKitchenBlockModel(IKitchenItemsGroupModel itemsGroup, ICollection<IKitchenBlockItemModel> items)
        {
            // Both arguments are required, so ItemsGroup and Items are never null.
            if (itemsGroup == null) throw new ArgumentNullException("itemsGroup");
            if (items == null) throw new ArgumentNullException("items");

            ItemsGroup = itemsGroup;
            // The collection is stored as given, not copied, so later changes to it show through
            // Items.
            Items = items;
        }

        #region Implementation of IKitchenBlock

        public IKitchenItemsGroupModel ItemsGroup { get; private set; }

        public ICollection<IKitchenBlockItemModel> Items { get; private set; }

        /// <summary>
        /// Not set by the constructor, so it stays 0 on this block.
        /// </summary>
        public double Height { get; private set; }

        /// <summary>
        /// Not set by the constructor, so it stays false on this block.
        /// </summary>
        public bool IsSelected { get; private set; }

        #endregion
    }
}
