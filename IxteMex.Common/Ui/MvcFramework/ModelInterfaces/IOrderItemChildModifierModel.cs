/*
 * Modifier that lives inside a group modifier: it is a leaf modifier and adds a link back to its
 * owning group plus its fixed child choice binding.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemChildModifierModel : IOrderItemLeafModifierModel, IOrderItemModifierModel, IOrderItemChildWithDishModelBase, IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem, IHasAllergenGroups, IHasProduct
    {
        /// <summary>
        /// IOrderItemGroupModifierModel.Modifiers lists items of this type, so group and child can
        /// reach each other.
        /// </summary>
        IOrderItemGroupModifierModel GroupModifier { get; }
        Brarovo.CashServer.Services.Data.IFixedChildChoiceBinding ChoiceBinding { get; }
    }
}
