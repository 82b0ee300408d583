/*
 * Root order item that can be cooked: it wraps a cooking order item builder, links to a comment
 * and a mix, and offers packing, serving, removal from a combo and amount change.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemCookingModel : IOrderItemRootModel, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IHasAllergenGroups
    {
        Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder CookingItem { get; }
        IOrderItemCommentModelBase Comment { get; }
        IOrderItemMixModel Mix { get; }
        /// <summary>
        /// Packed and UnPacked, and Serve and UnServe, are declared as opposite pairs that take no
        /// arguments and return nothing, so callers get no result to check.
        /// </summary>
        void Packed();
        void UnPacked();
        void Serve();
        void UnServe();
        void RemoveFromCombo();
        void ChangeAmount(decimal amount);
    }
}
