/*
 * Describes a phone-number keyboard dialog: a title, key, delete and clear commands as WPF
 * ICommand instances, the editable phone string and a read-only save flag. The model is
 * IDisposable.
 */
using System;
using System.Windows.Input;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard
{
    public interface IPhoneKeyboardModel : IDisposable
    {
        string Title { get; }

        ICommand ProcessKeyCommand { get; }

        ICommand DeleteCommand { get; }

        ICommand ClearCommand { get; }

        string Phone { get; set; }

        /// <summary>
        /// Read-only, so whether the number can be saved comes from the model instead of being set
        /// by the view.
        /// </summary>
        bool CanSave { get; }
    }
}
