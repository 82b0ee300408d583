/*
 * Holds the settings for one keyboard session, fixed when it is built. Text stays writable so the
 * entered value can be stored back, and disposal comes from DisposableModelBase.
 */
using System.Windows;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;


namespace IxteMex.Model.Keyboard
{
    /// <summary>
    /// Options for one keyboard session. Only Text can be written.
    /// </summary>
    internal sealed class KeyboardModel : DisposableModelBase<KeyboardModel>, IKeyboardModel
    {
        /// <summary>
        /// The tuple assignment pairs each argument with a property by position, so both lists must
        /// stay in the same order. No argument is checked, so null strings are stored unchanged.
        /// </summary>
        public KeyboardModel(string text, bool acceptsReturn, int maxLength, bool capitalize, bool isPassword, string title, bool enableCardSlider, bool enableBarcode, string okBtnText, string cancelBtnText)
        {
            (Text, AcceptsReturn, MaxLength, Capitalize, IsPassword, Title, EnableCardSlider, EnableBarcode, OkButtonText, CancelButtonText)
                = (text, acceptsReturn, maxLength, capitalize, isPassword, title, enableCardSlider, enableBarcode, okBtnText, cancelBtnText);
        }

        #region IKeyboardModel Members

        public string Title { get; }
        public string Text { get; set; }
        public bool AcceptsReturn { get; }
        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public int MaxLength { get; }
        public bool Capitalize { get; }
        public bool IsPassword { get; }
        public bool EnableCardSlider { get; }
        public bool EnableBarcode { get; }
        public string OkButtonText { get; }
        public string CancelButtonText { get; }

        #endregion
    }
}
