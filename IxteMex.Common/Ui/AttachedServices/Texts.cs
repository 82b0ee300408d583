/*
 * Defines WPF attached properties that views set on controls to carry extra input settings: a
 * keyboard title, a maximum input length, a keyboard style, a phone code, a looks-enabled flag and
 * two behaviors. Most of these properties only store a value for other code to read through their
 * static Get/Set pair. CapitalizeWords and BindPassword register change callbacks that attach or
 * detach event handlers on a TextBox or PasswordBox. Other element types keep the value but get no
 * behavior. With BindPassword on, each password change is copied into BoundPasswordToSource, where
 * a binding on that property can pick it up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.AttachedServices
{
    /// <summary>
    /// Declares only static members, so all per-control state lives on the elements the properties
    /// are set on.
    /// </summary>
    public sealed class Texts : DependencyObject
    {
        /// <summary>
        /// Plain PropertyMetadata means the value is not inherited down the element tree, so a
        /// child reads the default unless the property is set on it directly. The default is
        /// string.Empty, so an unset title reads as an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty KeyboardTitleProperty = DependencyProperty.RegisterAttached(
            "KeyboardTitle",
            typeof(string),
            typeof(Texts),
            new PropertyMetadata(string.Empty));

        [Pure]
        public static string GetKeyboardTitle(UIElement element)
        {
            // Every accessor in this class rejects a null element with ArgumentNullException
            // rather than calling GetValue or SetValue on it.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (string)element.GetValue(KeyboardTitleProperty);
        }

        public static void SetKeyboardTitle(UIElement element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(KeyboardTitleProperty, value);
        }
        
        /// <summary>
        /// Defaults to 0, and nothing in this class reads or enforces the length; the value is only
        /// stored here for other code.
        /// </summary>
        public static readonly DependencyProperty KeyboardInputMaxLengthProperty =
            DependencyProperty.RegisterAttached(
            "KeyboardInputMaxLength",
            typeof(int),
            typeof(Texts),
            new PropertyMetadata(0));

        [Pure]
        public static int GetKeyboardInputMaxLength(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (int)element.GetValue(KeyboardInputMaxLengthProperty);
        }

        public static void SetKeyboardInputMaxLength(UIElement element, int value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(KeyboardInputMaxLengthProperty, value);
        }

        /// <summary>
        /// Stored apart from UIElement.IsEnabled, and setting it here does not change whether the
        /// element is actually enabled.
        /// </summary>
        public static readonly DependencyProperty LooksEnabledProperty = DependencyProperty.RegisterAttached(
            "LooksEnabled",
            typeof(bool),
            typeof(Texts),
            new PropertyMetadata(false));

        [Pure]
        public static bool GetLooksEnabled(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(LooksEnabledProperty);
        }

        public static void SetLooksEnabled(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(LooksEnabledProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// The change callback runs only when the value actually changes, so setting true twice
        /// does not subscribe the handler twice.
        /// </summary>
        public static readonly DependencyProperty CapitalizeWordsProperty = DependencyProperty.RegisterAttached(
            "CapitalizeWords",
            typeof(bool),
            typeof(Texts),
            new PropertyMetadata(false, OnCapitalizeWordsChanged));

        [Pure]
        public static bool GetCapitalizeWords(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(CapitalizeWordsProperty);
        }

        public static void SetCapitalizeWords(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(CapitalizeWordsProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Non-TextBox elements are ignored. When the property turns on, the current text is
        /// capitalized at once and then again after each TextChanged. When it turns off, the
        /// handler is removed, and text that was already capitalized stays as it is.
        /// </summary>
        private static void OnCapitalizeWordsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                CapitalizeInput(textBox);
                textBox.TextChanged += CapitalizeInput;
            }
            else
            {
                textBox.TextChanged -= CapitalizeInput;
            }
        }

        /// <summary>
        /// Adapts TextChanged to the shared routine. The direct cast holds because this handler is
        /// attached only after the TextBox check in OnCapitalizeWordsChanged.
        /// </summary>
        private static void CapitalizeInput(object sender, TextChangedEventArgs e)
        {
            CapitalizeInput((TextBox)sender);
        }

        /// <summary>
        /// Replacing Text moves the caret, so the caret and the selection are saved first and
        /// restored afterwards. The selection is restored after CaretIndex because setting the
        /// caret collapses any selection. For example, a caret at 5 with SelectionStart 2 and
        /// SelectionLength 3 comes back with those same three numbers.
        /// </summary>
        private static void CapitalizeInput(TextBox textBox)
        {
            var cachedCaretIndex = textBox.CaretIndex;
            var cachedSelectionStart = textBox.SelectionStart;
            var cachedSelectionLength = textBox.SelectionLength;
            textBox.Text = textBox.Text.CapitalizeWords();
            textBox.CaretIndex = cachedCaretIndex;
            textBox.SelectionStart = cachedSelectionStart;
            textBox.SelectionLength = cachedSelectionLength;
        }

        /// <summary>
        /// Receives the password while BindPassword is on. With no metadata its default is null,
        /// and with no change callback, setting it from code or a binding does not update the
        /// PasswordBox.
        /// </summary>
        public static readonly DependencyProperty BoundPasswordToSourceProperty = DependencyProperty.RegisterAttached(
            "BoundPasswordToSource",
            typeof(string),
            typeof(Texts));

        public static string GetBoundPasswordToSource(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (string)element.GetValue(BoundPasswordToSourceProperty);
        }

        public static void SetBoundPasswordToSource(UIElement element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(BoundPasswordToSourceProperty, value);
        }

        public static readonly DependencyProperty BindPasswordProperty = DependencyProperty.RegisterAttached(
            "BindPasswordProperty",
            typeof(bool),
            typeof(Texts),
            new PropertyMetadata(false, OnBindPasswordChanged));

        public static bool GetBindPassword(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(BindPasswordProperty);
        }

        public static void SetBindPassword(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(BindPasswordProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Detaches the handler when the old value was true and attaches it when the new value is
        /// true, so a box never holds the handler twice. Elements other than PasswordBox are
        /// ignored.
        /// </summary>
        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = dp as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }
            // Example: going from true to false only detaches the handler, and going from false to
            // true only attaches it.
            bool wasBound = (bool)(e.OldValue);
            bool needToBind = (bool)(e.NewValue);

            if (wasBound)
            {
                passwordBox.PasswordChanged -= HandlePasswordChanged;
            }
            if (needToBind)
            {
                passwordBox.PasswordChanged += HandlePasswordChanged;
            }
        }

        /// <summary>
        /// On each change the current Password string is written to BoundPasswordToSource on the
        /// same box.
        /// </summary>
        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }
            SetBoundPasswordToSource(passwordBox, passwordBox.Password);
        }

        /// <summary>
        /// Defaults to KeyboardStyle.Default. Like the title and the length, the value is only
        /// stored here.
        /// </summary>
        public static readonly DependencyProperty KeyboardTypeProperty =
            DependencyProperty.RegisterAttached(
                "KeyboardType",
                typeof(KeyboardStyle),
                typeof(Texts),
                new PropertyMetadata(KeyboardStyle.Default));

        /// <summary>
        /// These attributes are designer hints that offer the property in XAML tooling on
        /// PasswordBox elements and not on their descendants. They do not limit where code may set
        /// it.
        /// </summary>
        [AttachedPropertyBrowsableForChildren(IncludeDescendants = false), AttachedPropertyBrowsableForType(typeof(PasswordBox))]
        public static KeyboardStyle GetKeyboardType(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (KeyboardStyle)element.GetValue(KeyboardTypeProperty);
        }

        public static void SetKeyboardType(UIElement element, KeyboardStyle value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(KeyboardTypeProperty, value);
        }

        /// <summary>
        /// With no metadata, an unset code reads as null. The getter's attributes list the property
        /// for UserControl elements in the designer.
        /// </summary>
        public static readonly DependencyProperty CityPhoneCodeProperty = DependencyProperty.RegisterAttached(
            "CityPhoneCode",
            typeof(string),
            typeof(Texts));

        [AttachedPropertyBrowsableForChildren(IncludeDescendants = false), AttachedPropertyBrowsableForType(typeof(UserControl))]
        public static string GetCityPhoneCode(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (string)element.GetValue(CityPhoneCodeProperty);
        }

        public static void SetCityPhoneCode(UIElement element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(CityPhoneCodeProperty, value);
        }
    }
}
