/*
 * Multi-selection button models. The untyped form only reports whether the selection can be
 * confirmed. The generic form also takes a preset set of selected objects.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{
    public interface IMultipleChooserModel : IBaseButtonsModel
    {
        bool CanConfirmSelection { get; }
    }

    public interface IMultipleChooserModel<TObj> : IBaseButtonsModel<TObj, IMultipleChooserModel<TObj>>, IMultipleChooserModel
    {
        void SetSelectedItems(IEnumerable<TObj> items);

        /// <summary>
        /// Redeclared with new, so it hides the untyped CanConfirmSelection when called through the
        /// generic interface.
        /// </summary>
        new bool CanConfirmSelection { get; }
    }
}
