/*
 * Holds the item list shared by the single and multiple choosers. The constructor copies the given
 * items into an observable collection and wraps that collection in a scroll proxy, which the model
 * disposes with itself. AddItem appends a new item and returns the derived chooser through Self,
 * so calls can be chained.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.CustomControls;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces.Chooser;

namespace IxteMex.Model.Chooser
{
    internal abstract class BaseChooserModel<TObj, TSelf>: DisposableModelBase<BaseChooserModel<TObj, TSelf>>, IBaseChooserModel<TObj, TSelf> 
        where TSelf: IBaseChooserModel<TObj, TSelf>
    {
        protected abstract TSelf Self { get; }

        protected BaseChooserModel(IEnumerable<IChooserItemModel<TObj>> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            Items = new ObservableCollectionEx<IChooserItemModel<TObj>>(items);
            // Items must already be assigned here because the proxy is created over it, and
            // AddDisposable ties the proxy's lifetime to this model.
            ItemsProxy = AddDisposable(ScrollProxyList<IChooserItemModel<TObj>>.Create(Items, true));
            ColumnsCount = 3;
        }

        public ObservableCollectionEx<IChooserItemModel<TObj>> Items { get; private set; }

        public IScrollProxyList ItemsProxy { get; private set; }
        public object HelpMessage { get; set; }
        public int ColumnsCount { get; set; }
        
        public virtual TSelf AddItem(TObj obj, Action act = null, bool enabled = true, string name = null)
        {
            Items.Add(new ChooserItemModel<TObj>
            {
                Object = obj,
                Name = name ?? obj.ToString(),
                Action = act,
                Enabled = enabled
            });
            return Self;
        }

        public string Title { get; set; }

        IReadOnlyList<IChooserItemModel> IBaseChooserModel.ItemsUntyped { get { return Items; } }
    }
}
