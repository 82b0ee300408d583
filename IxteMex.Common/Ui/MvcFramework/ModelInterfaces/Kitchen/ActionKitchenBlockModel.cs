/*
 * Holds one kitchen block for the UI as a disposable model: an items group plus its block items,
 * both rejected if null. Height, HasHeader, HasChild and IsSelected have private setters, and the
 * constructor leaves them at 0 and false.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public sealed class ActionKitchenBlockModel : DisposableModelBase<ActionKitchenBlockModel>, IKitchenBlock
    {
        public ActionKitchenBlockModel(IKitchenItemsGroupModel itemsGroup, ICollection<IKitchenBlockItemModel> items)
        {
            if (itemsGroup == null)
                throw new ArgumentNullException(nameof(itemsGroup));

            if (items == null)
                throw new ArgumentNullException(nameof(items));

            ItemsGroup = itemsGroup;
            // The caller's collection is kept by reference, so later changes to it show through
            // Items.
            Items = items;
        }

        public IKitchenItemsGroupModel ItemsGroup { get; private set; }
        public ICollection<IKitchenBlockItemModel> Items { get; private set; }
        public double Height { get; private set; }
        public bool HasHeader { get; private set; }
        public bool HasChild { get; private set; }
        public bool IsSelected { get; private set; }
    }
}
