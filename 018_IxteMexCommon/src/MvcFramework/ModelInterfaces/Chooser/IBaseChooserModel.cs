/*
 * Declares the chooser model contract in two layers. The non-generic layer exposes the items,
 * title, help message and column count without naming the item type. The generic layer adds typed
 * items. TSelf names the implementing interface itself.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Chooser
{
    public interface IBaseChooserModel : IDisposable
    {
        CustomControls.IScrollProxyList ItemsProxy { get; }
        IReadOnlyList<IChooserItemModel> ItemsUntyped { get; }

        object HelpMessage { get; set; }
        int ColumnsCount { get; set; }
        string Title { get; set; }
    }

    public interface IBaseChooserModel<TObj, TSelf> : IBaseChooserModel, IDisposable where TSelf : IBaseChooserModel<TObj, TSelf>
    {
        Core.Collections.ObservableCollectionEx<IChooserItemModel<TObj>> Items { get; }

        /// <summary>
        /// Returning TSelf lets callers chain AddItem calls on the concrete chooser interface
        /// without a cast.
        /// </summary>
        TSelf AddItem(TObj obj, Action act = null, bool enabled = true, string name = null);
    }
}
