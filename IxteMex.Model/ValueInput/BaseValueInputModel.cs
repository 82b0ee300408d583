/*
 * Defines the shared contract of numpad-driven input models. Every key press (digit, letter,
 * decimal separator, denomination, backspace) maps to an abstract handler that a subclass
 * implements. Subclasses publish the result through the read-only StringValue and EditedSymbol
 * dependency properties and the two change events. ProcessResetPressing is the only concrete
 * handler, and it simply calls Reset. Culture-dependent text comes from the current thread's
 * culture at the moment it is read.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using IxteMex.Common.Ui.CustomControls.Numpad;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.ValueInput
{
    /// <summary>
    /// Базовый класс для моделей ввода значений
    /// </summary>
    internal abstract class BaseValueInputModel : DisposableModelBase<BaseValueInputModel>, IBaseValueInputModel
    {
        /// <summary>
        /// Возвращает разделитель из текущего формата представления чисел
        /// </summary>
        public abstract string SeparatorSymbol { get; }

        public abstract bool DecimalSeparatorSupported { get; protected set; }

        public abstract bool DenominationsSupported { get; }

        public abstract bool IsDecimalSeparatorPressed { get; protected set; }

        #region Dependency properties
#pragma warning disable 1591
        /// <summary>
        /// Defaults to an empty string; only subclasses can set it, through the key.
        /// </summary>
        private static readonly DependencyPropertyKey StringValuePropertyKey = RegisterReadOnly(o => o.StringValue, string.Empty);
        public static readonly DependencyProperty StringValueProperty = StringValuePropertyKey.DependencyProperty;

        /// <summary>
        /// Cursor position within StringValue; DateValueInputModel sets it to the character offset
        /// of the digit being edited.
        /// </summary>
        private static readonly DependencyPropertyKey EditedSymbolPropertyKey = RegisterReadOnly(o => o.EditedSymbol, 0);
        public static readonly DependencyProperty EditedSymbolProperty = EditedSymbolPropertyKey.DependencyProperty;
#pragma warning restore 1591
        #endregion
        #region Dependency properties wrappers
        public String StringValue
        {
            get { return (String)GetValue(StringValueProperty); }
            protected set { SetValue(StringValuePropertyKey, value); }
        }

        public int EditedSymbol
        {
            get { return (int)GetValue(EditedSymbolProperty); }
            protected set { SetValue(EditedSymbolPropertyKey, value); }
        }
        #endregion
        #region Backspace properties
        public abstract bool BackspaceSupported { get; }

        public abstract bool BackspaceEnabled { get; }
        #endregion

        #region IBaseValueInputModel members

        public abstract void ProcessDigitPressing(int digit);

        public abstract void ProcessLetterPressing(string letter);

        public abstract void ProcessDecimalSeparatorPressing();

        public abstract void ProcessDenominationPressing(int nominal);

        public abstract void ProcessBackspacePressing();

        public void ProcessResetPressing()
        {
            Reset();
        }

        public abstract void Reset();

        /// <inheritdoc />
        public abstract event EventHandler ValueChanged;
        
        /// <inheritdoc />
        public abstract event EventHandler PreviewValueChanged;
        #endregion

        /// <summary>
        /// Read on each access, so changing the thread culture between calls changes the separators
        /// that subclasses report and parse with.
        /// </summary>
        protected static CultureInfo CurrentCulture { get { return Thread.CurrentThread.CurrentCulture; } }
    }
}
