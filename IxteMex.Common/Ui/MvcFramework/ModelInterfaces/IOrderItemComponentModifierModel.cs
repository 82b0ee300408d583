/*
 * Modifier attached to a compound component; it shares its base contracts with the compound
 * modifier, but its parent is a component model rather than the compound.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemComponentModifierModel : IOrderItemCompoundModifierModelBase, IOrderItemCompoundModifierViewModel, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IHasProduct, IHasAllergenGroups
    {
        IOrderItemComponentModel Parent { get; }
    }
}
