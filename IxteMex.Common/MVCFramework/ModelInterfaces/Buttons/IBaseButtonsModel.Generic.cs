/*
 * Typed button list over TObj objects, layered on the untyped base; TSelf is the implementing
 * interface itself.
 */
using System;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.CustomControls;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{
    public interface IBaseButtonsModel<TObj, out TSelf> : IBaseButtonsModel, IDisposable where TSelf: IBaseButtonsModel<TObj, TSelf>
    {         
        ObservableCollectionEx<IButtonItemModel<TObj>> Items { get; }

        /// <summary>
        /// Returns TSelf, so calls chain on the concrete model, e.g. model.AddItem(a).AddItem(b,
        /// enabled: false).
        /// </summary>
        TSelf AddItem(TObj obj,
                 Action act = null,
                 bool enabled = true,
                 String name = null,
                 Boolean isChecked = false);
    }
}
