/*
 * Defines a multi-choice button list whose selection is set from a collection of objects and which
 * reports whether the selection may be confirmed.
 */
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons
{
    public interface IMultipleChooserModel : IBaseButtonsModel
    {
        bool CanConfirmSelection { get; }
    }

	public interface IMultipleChooserModel<TObj> : IBaseButtonsModel<TObj, IMultipleChooserModel<TObj>>,
		IMultipleChooserModel
	{
		void SetSelectedItems(IEnumerable<TObj> items);

	    bool CanConfirmSelection { get; }
	}
}
