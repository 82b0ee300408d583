/*
 * Keeps the on-screen layout indicator in step with the Windows input languages and opens a
 * software keyboard for text and password fields. At construction it builds one layout per
 * installed input language, each with four character pages (plain, Shift, Ctrl+Alt,
 * Shift+Ctrl+Alt) obtained by asking Windows which character each supported physical key produces.
 * The default layout becomes current, and each layout click moves to the next one in a cycle,
 * always refreshing the name of the layout after it. The software keyboard is skipped when the
 * configuration says a hardware keyboard is used.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.AttachedServices;
using IxteMex.Common.Ui.MvcFramework;
using static IxteMex.Common.Ui.MvcFramework.Events;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Windows;

namespace IxteMex.Controllers
{
    internal sealed class LayoutController : Controller
    {
        /// <summary>
        /// Physical keys of the main typing area whose characters are read for every page; keys
        /// outside this list never appear on a layout page.
        /// </summary>
        private static readonly Key[] SupportedKeys =
            {
                Key.Oem3,       Key.D1,  Key.D2,     Key.D3, Key.D4,     Key.D5, Key.D6,  Key.D7,
                Key.D8,         Key.D9,  Key.D0,     Key.OemMinus,       Key.OemPlus,    Key.Q,  Key.W,
                Key.E,          Key.R,   Key.T,      Key.Y,  Key.U,      Key.I,  Key.O,      Key.P,
                Key.Oem4,       Key.Oem6,Key.A,      Key.S,  Key.D,      Key.F,  Key.G,      Key.H,
                Key.J,          Key.K,   Key.L,      Key.Oem1,           Key.Oem7,       Key.Oem102,
                Key.Z,          Key.X,   Key.C,      Key.V,  Key.B,      Key.N,  Key.M,      Key.OemComma,
                Key.OemPeriod,  Key.Oem2,Key.Space,  Key.Oem5
            };

        private readonly ILayoutModel layoutModel;
        private readonly IKeyboardLayout[] keyboardLayouts;

        /// <summary>
        /// A Windows key-state array holds one byte per virtual-key code, so 256 entries cover
        /// every code.
        /// </summary>
        private const int KeyStatesBufferSize = 256;
        /// <summary>
        /// Capacity of the buffer that receives the characters one key press produces; only the
        /// last character written is kept.
        /// </summary>
        private const int KeyStringBufferSize = 5;

        /// <summary>
        /// Layouts are loaded once here, so input languages added later are not picked up by this
        /// instance.
        /// </summary>
        internal LayoutController(ILayoutModel layoutModel)
        {
            if (layoutModel == null)
            {
                throw new ArgumentNullException(nameof(layoutModel));
            }

            this.layoutModel = layoutModel;

            Events.LayoutClick += OnLayoutClick;
            Events.OpenInternalKeyboard += ShowInternalKeyboard;

            keyboardLayouts = LoadKeyboardLayouts();
            // Single throws unless exactly one loaded layout is marked default, which
            // LoadKeyboardLayouts arranges by comparing each language with the system default.
            layoutModel.CurrentLayout = keyboardLayouts.Single(keyboardLayout => keyboardLayout.IsDefault);
            layoutModel.NextLayoutName = GetNextLayout(layoutModel.CurrentLayout).TwoLetterName;
        }

        /// <summary>
        /// NextLayoutName is recomputed after every switch so the button always shows the layout
        /// one step ahead.
        /// </summary>
        private void OnLayoutClick(object sender, RoutedEventArgs e)
        {
            layoutModel.CurrentLayout = GetNextLayout(layoutModel.CurrentLayout);
            layoutModel.NextLayoutName = GetNextLayout(layoutModel.CurrentLayout).TwoLetterName;
        }

        private void ShowInternalKeyboard(object sender, RoutedEventArgs routedEventArgs)
        {
            // With a hardware keyboard configured the click does nothing.
            if (ServiceFactory.Instance.Config.UseHardwareKeyboard)
            {
                return;
            }

            // The sender must be a button whose content is the edited control; the title, length
            // limit and keyboard style are read from attached properties on that control.
            var control = (UIElement)((System.Windows.Controls.Primitives.ButtonBase)sender).Content;

            var title = Texts.GetKeyboardTitle(control);
            var maxLength = Texts.GetKeyboardInputMaxLength(control);
            var type = Texts.GetKeyboardType(control);

            switch (control)
            {
                case System.Windows.Controls.TextBox textBox:
                {
                    string? newText;
                    // Only the Default and Phone styles are handled for text boxes; any other
                    // style throws.
                    switch (type)
                    {
                        case KeyboardStyle.Default:
                        {
                            var capitalizeWords = Texts.GetCapitalizeWords(textBox);
                            newText = ViewManager.MessageBox.ShowKeyboard(
                                title,
                                textBox.AcceptsReturn,
                                textBox.Text,
                                maxLength,
                                capitalizeWords);
                            break;
                        }
                        case KeyboardStyle.Phone:
                        {
                            var countryPhoneCode = Services.Config.CafeSetup.Instance.CountryPhoneCode;
                            var cityPhoneCode = Texts.GetCityPhoneCode(control);
                            // The phone editor starts from the overriding editable text if one is
                            // set, otherwise the box text, with dashes and spaces stripped.
                            var text = (AdditionalProps.GetOverridedEditableText(textBox) ?? textBox.Text)
                                .Replace("-", string.Empty).Replace(" ", string.Empty);

                            // When the stripped text equals the fake number for the country code,
                            // the editor opens with just "+" and the code, or empty when there is
                            // no code.
                            if (text.Equals(PhoneUtils.GetFakePhoneNumber(countryPhoneCode)))
                                text = string.IsNullOrEmpty(countryPhoneCode) ? string.Empty : "+" + countryPhoneCode;

                            newText = ViewManager.MessageBox.ShowPhoneKeyboard(title, text, countryPhoneCode, cityPhoneCode, maxLength, AdditionalProps.GetIsCanSaveWithoutChanges(textBox));
                            break;
                        }
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    // A null result means the keyboard was cancelled, so the box keeps its text.
                    if (newText != null)
                    {
                        textBox.Text = newText;
                    }

                    break;
                }
                case PasswordBox passwordBox:
                {
                    var capitalizeWords = Texts.GetCapitalizeWords(passwordBox);
                    // The password keyboard always starts empty and single-line and passes true as
                    // its final argument; control types other than TextBox and PasswordBox are
                    // left untouched.
                    var newPassword = ViewManager.MessageBox.ShowKeyboard(
                        title,
                        false,
                        null,
                        maxLength,
                        capitalizeWords,
                        true);
                    if (newPassword != null)
                    {
                        passwordBox.Password = newPassword;
                    }

                    break;
                }
            }
        }

        private IKeyboardLayout GetNextLayout(IKeyboardLayout keyboardLayout)
        {
            if (keyboardLayout == null)
            {
                throw new ArgumentNullException(nameof(keyboardLayout));
            }

            // The index wraps around: with three layouts, the one at index 2 is followed by (2 +
            // 1) % 3 = 0.
            var index = (keyboardLayouts.IndexOf(keyboardLayout) + 1) % keyboardLayouts.Length;
            return keyboardLayouts[index];
        }

        private static IKeyboardLayout[] LoadKeyboardLayouts()
        {
            var defaultInputLanguage = InputLanguage.DefaultInputLanguage;

            // The layout equal to InputLanguage.DefaultInputLanguage is the one flagged default.
            return GetInputLanguageCollection(defaultInputLanguage)
                .Select(inputLanguage => LoadKeyboardLayout(inputLanguage, defaultInputLanguage.Equals(inputLanguage)))
                .ToArray();
        }

        private static IEnumerable<InputLanguage> GetInputLanguageCollection(InputLanguage defaultInputLanguage)
        {
            var inputLanguages = InputLanguage.InstalledInputLanguages;

            // When Windows reports no installed languages, the default input language alone is
            // used, so the array is never empty.
            return inputLanguages.Count > 0 ? inputLanguages.Cast<InputLanguage>() : new[] { defaultInputLanguage };
        }

        private static IKeyboardLayout LoadKeyboardLayout(InputLanguage inputLanguage, bool isDefault)
        {
            if (inputLanguage == null)
            {
                throw new ArgumentNullException(nameof(inputLanguage));
            }

            // The upper-cased two-letter ISO language name is the label shown for the layout.
            var twoLetterName = inputLanguage.Culture.TwoLetterISOLanguageName.ToUpper();

            // The four pages differ only in which modifier keys are marked as held in the
            // key-state array.
            var defaultPage = LoadKeyboardLayoutPage(inputLanguage.Handle, false, false);
            var shiftedPage = LoadKeyboardLayoutPage(inputLanguage.Handle, true, false);
            var alternativePage = LoadKeyboardLayoutPage(inputLanguage.Handle, false, true);
            var shiftedAlternativePage = LoadKeyboardLayoutPage(inputLanguage.Handle, true, true);

            return ModelFactory.GetKeyboardLayout(
                twoLetterName,
                defaultPage,
                shiftedPage,
                alternativePage,
                shiftedAlternativePage,
                isDefault);
        }

        private static IKeyboardLayoutPage LoadKeyboardLayoutPage(IntPtr keyboardLayoutId, bool isShiftedPage, bool isAlternativePage)
        {
            var keys = new Dictionary<Key, string>();

            foreach (var key in SupportedKeys)
            {
                // The key's virtual-key code is first mapped to a scan code, and that scan code is
                // mapped back to a virtual key under the given layout, so the lookup follows the
                // physical key position for that layout.
                var virtualKeyCode = WinApi.MapVirtualKey((uint)KeyInterop.VirtualKeyFromKey(key), WinApi.MapType.MAPVK_VK_TO_VSC);
                var scanCode = WinApi.MapVirtualKeyEx(virtualKeyCode, WinApi.MapType.MAPVK_VSC_TO_VK, keyboardLayoutId);

                var keyStates = CreateKeyStatesBuffer(scanCode, isShiftedPage, isAlternativePage);
                var buffer = new StringBuilder(KeyStringBufferSize);

                var stringLength = ToUnicodeEx(scanCode, virtualKeyCode, keyStates, buffer, keyboardLayoutId);
                // Keys that produce no character on this page get no entry, so a page may hold
                // fewer keys than SupportedKeys.
                if (stringLength > 0)
                {
                    // Only the last produced character is stored: with a stringLength of 2, the
                    // character at index 1 is taken.
                    keys.Add(key, buffer.ToString(stringLength - 1, 1));
                }
            }

            return ModelFactory.GetKeyboardLayoutPage(keys);
        }

        private static byte[] CreateKeyStatesBuffer(uint keyCode, bool isShiftedPage, bool isAlternativePage)
        {
            var result = new byte[KeyStatesBufferSize];
            // A set high bit (0x80) marks a key as pressed; the key itself is always pressed.
            result[keyCode] = 0x80;

            // Holding both Ctrl and Alt gives the alternative (AltGr) characters.
            if (isAlternativePage)
            {
                result[(int)WinApi.VirtualKey.VK_MENU] = 0x80;
                result[(int)WinApi.VirtualKey.VK_CONTROL] = 0x80;
            }

            if (isShiftedPage)
            {
                result[(int)WinApi.VirtualKey.VK_SHIFT] = 0x80;
            }

            return result;
        }

        private static int ToUnicodeEx(uint virtualKeyCode, uint scanCode, byte[] keyStates, StringBuilder buffer, IntPtr keyboardLayoutId)
        {
            // A result of -1 is retried once with the same arguments; when Windows reports -1 for
            // a dead key, the second call returns the key's own character.
            var result = WinApi.ToUnicodeEx(virtualKeyCode, scanCode, keyStates, buffer, buffer.Capacity, 0, keyboardLayoutId);
            if (result == -1)
            {
                result = WinApi.ToUnicodeEx(virtualKeyCode, scanCode, keyStates, buffer, buffer.Capacity, 0, keyboardLayoutId);
            }

            // The count is capped at the characters actually in the buffer; a -1 that remains
            // after the retry stays negative and the key is skipped.
            return Math.Min(result, buffer.Length);
        }
    }
}
