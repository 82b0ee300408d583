/*
 * Modifier of a whole compound item: beyond the compound modifier base, it links to the compound
 * parent and reports whether it can be unchecked and split.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemCompoundModifierModel : IOrderItemCompoundModifierModelBase, IOrderItemCompoundModifierViewModel, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IHasProduct, IHasAllergenGroups
    {
        /// <summary>
        /// The compound lists items of this type in its Modifiers, so each side can reach the
        /// other.
        /// </summary>
        IOrderItemCompoundModel Parent { get; }
        bool CanUncheck { get; }
        bool IsSplittable { get; }
    }
}
