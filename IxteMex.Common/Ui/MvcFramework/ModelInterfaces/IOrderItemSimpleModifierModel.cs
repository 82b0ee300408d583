/*
 * Simple modifier of a dish: a leaf modifier whose only extra member is its fixed simple choice
 * binding.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemSimpleModifierModel : IOrderItemLeafModifierModel, IOrderItemModifierModel, IOrderItemChildWithDishModelBase, IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem, IHasAllergenGroups, IHasProduct
    {
        /// <summary>
        /// Parallels IOrderItemChildModifierModel, which carries a fixed child binding in this
        /// place.
        /// </summary>
        Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding ChoiceBinding { get; }
    }
}
