/*
 * Defines multi-selection choosers. The generic form sets the selected items from a sequence of
 * objects. It redeclares CanConfirmSelection with new, so an implementation can supply both
 * properties.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Chooser
{
    public interface IMultipleChooserModel : IBaseChooserModel
    {
        bool CanConfirmSelection { get; }
    }

    public interface IMultipleChooserModel<TObj> : IBaseChooserModel<TObj, IMultipleChooserModel<TObj>>, IMultipleChooserModel
    {
        void SetSelectedItems(IEnumerable<TObj> items);
        new bool CanConfirmSelection { get; }
    }
}
