/*
 * Describes an on-screen text keyboard dialog: a title, editable text, options for return, length,
 * capitalization, password mode, card slider and barcode input, and the captions of the OK and
 * Cancel buttons. The model is IDisposable.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard
{
    public interface IKeyboardModel : IDisposable
    {
        string Title { get; }

        /// <summary>
        /// The only settable member, so the typed result is read back from here.
        /// </summary>
        string Text { get; set; }

        bool AcceptsReturn { get; }

        /// <summary>
        /// An int limit on the text; what zero or a negative value means is left to the
        /// implementation.
        /// </summary>
        int MaxLength { get; }

        bool Capitalize { get; }

        bool IsPassword { get; }

        bool EnableCardSlider { get; }

        bool EnableBarcode { get; }

        string OkButtonText { get; }
        string CancelButtonText { get; }
    }
}
