/*
 * On-screen phone keypad model. The key, delete and clear commands edit a private StringBuilder,
 * and each edit copies the buffer into Phone through UpdateText. Phone's coerce callback keeps the
 * previous value when the new text contains non-digits after an optional leading '+'. Otherwise,
 * whenever PhoneUtils returns a normalized form, Phone takes that form, based on the current
 * culture and the city and country codes. The change callback then turns CanSave on. The buffer
 * keeps the raw keys, so Phone can differ from what was typed.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Brarovo.Framework.Common.Phone;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using Brarovo.Framework.Localization;

namespace IxteMex.Model.Keyboard
{
    /// <summary>
    /// Model for <see cref="PhoneKeyboardView"/>.
    /// </summary>
    internal sealed class PhoneKeyboardModel : DisposableModelBase<PhoneKeyboardModel>,
        IPhoneKeyboardModel
    {
        private readonly StringBuilder input;
        private readonly string countryPhoneCode;
        private readonly string cityPhoneCode;
        private readonly int maxLenght;

        #region Phone

        public string Phone
        {
            get => (string)GetValue(PhoneProperty);
            set => SetValue(PhoneProperty, value);
        }

        /// <summary>
        /// Registered with both a change callback and a coerce callback. The coerced value, not the
        /// assigned one, is what the change callback and CanProcessKey later see.
        /// </summary>
        public static readonly System.Windows.DependencyProperty PhoneProperty = Register((PhoneKeyboardModel o) => o.Phone, string.Empty, PhoneChanged_UpdateCache,
                                                                                          PhonePropertyCoerceValue);

        #endregion Phone

        #region CanSave

        private static readonly System.Windows.DependencyPropertyKey CanSavePropertyKey = RegisterReadOnly((PhoneKeyboardModel o) => o.CanSave, false);

        public static readonly System.Windows.DependencyProperty CanSaveProperty = CanSavePropertyKey.DependencyProperty;

        public bool CanSave
        {
            get => (bool)GetValue(CanSaveProperty);

            private set => SetValue(CanSavePropertyKey, value);
        }

        #endregion CanSave

        public string Title { get; }

        public PhoneKeyboardModel(string title, string phone, string countryPhoneCode, string cityPhoneCode, int maxLenght, bool isCanSaveWithoutChanges = true)
        {
            if (title == null) throw new ArgumentNullException(nameof(title));
            if (phone == null) throw new ArgumentNullException(nameof(phone));
            if (countryPhoneCode == null) throw new ArgumentNullException(nameof(countryPhoneCode));

            Title = title;
            this.maxLenght = maxLenght;
            this.countryPhoneCode = countryPhoneCode;
            this.cityPhoneCode = cityPhoneCode;
            // The buffer starts from the supplied phone, so keys append to it.
            input = new StringBuilder(phone);
            UpdateText();
            // This is assigned after UpdateText, so a change raised by the constructor's own Phone
            // assignment is overridden by isCanSaveWithoutChanges.
            CanSave = isCanSaveWithoutChanges;
        }

        #region Phone coercion

        private void PhonePropertyChanged()
        {
            // Once true, CanSave stays true. Even clearing the number back to empty does not turn
            // it off.
            if (CanSave) return;
            CanSave = true;
        }

        private static object PhonePropertyCoerceValue(System.Windows.DependencyObject o, object value)
        {
            var self = (PhoneKeyboardModel)o;
            return self.CoercePhone((string)value, self.Phone);
        }

        private string CoercePhone(string value, string prevValye)
        {
            // Null and empty pass through unchanged, so clearing always succeeds.
            if (string.IsNullOrEmpty(value)) return value;

            // For example, "+123" and "123" pass this check, while "12a" or "1+2" keep the
            // previous Phone. Keypad input can't produce such text, so only a direct assignment to
            // Phone is rejected here.
            if (value.Skip(value.StartsWith("+") ? 1 : 0).Any(x => !char.IsDigit(x))) return prevValye;

            string coercedPhone;
            // A valid number is normalized with the city and country codes. An invalid one gets a
            // culture-only normalization attempt, and if that returns null, the raw text is kept,
            // so partial numbers stay as typed.
            if (!PhoneUtils.Validate(value, Localizer.Culture.Name, cityPhoneCode, countryPhoneCode))
            {
                var normalizedPhone = PhoneUtils.TryNormalize(value, Localizer.Culture.Name);
                if (normalizedPhone == null) return value;
                coercedPhone = normalizedPhone;
            }
            else
            {
                coercedPhone = PhoneUtils.Normalize(value, Localizer.Culture.Name, cityPhoneCode, countryPhoneCode);
            }

            return coercedPhone;
        }

        #endregion

        #region CacheUpdate

        private static void PhoneChanged_UpdateCache(PhoneKeyboardModel self, Brarovo.Framework.DpChangedEventArgs<string> e)
        {
            self.PhonePropertyChanged();
        }

        #endregion

        #region CommandProcessKey

        /// <summary>
        /// The command object is created on first access and cached.
        /// </summary>
        ICommand processKeyCommand;

        public ICommand ProcessKeyCommand => processKeyCommand ?? (processKeyCommand = new RelayCommand<string>(ProcessKey, CanProcessKey));

        private bool CanProcessKey(string value)
        {
            // Only single-character keys are considered.
            if (value.Length != 1) return false;
            var key = value[0];

            // The length is counted on the coerced Phone without its leading '+'. For example,
            // with a maximum of 10, "+1234567890" counts 10 and accepts no more keys. '+' is
            // accepted only as the very first character of the buffer.
            return Phone.Skip(Phone.StartsWith("+") ? 1 : 0).Count() < maxLenght && (char.IsDigit(key) || input.Length == 0 && key == '+');
        }

        private void ProcessKey(string key)
        {
            input.Append(key);
            UpdateText();
        }
        #endregion

        #region CommandDelete

        ICommand deleteCommmand;

        public ICommand DeleteCommand => deleteCommmand ?? (deleteCommmand = new RelayCommand(Delete, CanDelete));

        private bool CanDelete()
        {
            // This guard keeps Delete from calling Remove at index -1 on an empty buffer.
            return input.Length != 0;
        }

        private void Delete()
        {
            // Only the last raw key is removed. Phone is then re-coerced from the shortened
            // buffer.
            input.Remove(input.Length - 1, 1);
            UpdateText();
        }

        #endregion

        #region CommandClear

        ICommand clearCommand;

        public ICommand ClearCommand => clearCommand ?? (clearCommand = new RelayCommand(Clear, CanClear));

        private bool CanClear()
        {
            return input.Length != 0;
        }

        private void Clear()
        {
            input.Clear();
            UpdateText();
        }
        #endregion

        private void UpdateText()
        {
            // Every buffer edit goes through here, so Phone is always re-coerced from the whole
            // buffer rather than patched.
            Phone = input.ToString();
        }
    }
}
