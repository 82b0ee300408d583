/*
 * Minimal contract for compound modifiers that adds only the product group to the general order
 * item model.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemCompoundModifierViewModel : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable
    {
        Brarovo.CashServer.Services.Data.IProductGroup ProductGroup { get; }
    }
}
