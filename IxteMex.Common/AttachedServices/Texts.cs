/*
 * Defines WPF attached properties that XAML can put on any UIElement. Keyboard title, input max
 * length, the looks-enabled flag, keyboard type and city phone code are only stored here for other
 * code to read. CapitalizeWords and BindPassword change behavior through their change callbacks:
 * CapitalizeWords on a TextBox rewrites its text on each TextChanged, and BindPassword on a
 * PasswordBox copies each new password into BoundPasswordToSource. That copy gives bindings a
 * dependency property to use, since PasswordBox.Password is not one. Event handlers are static and
 * shared, so subscriptions follow the property values and are never tied to an instance of this
 * class.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using IxteMex.Common.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard;

namespace IxteMex.Common.AttachedServices
{
    /// <summary>
    /// Every accessor throws ArgumentNullException for a null element before touching the value,
    /// and every value lives on the element itself.
    /// </summary>
    public sealed class Texts : DependencyObject
    {
        /// <summary>
        /// Defaults to an empty string, so an element without a title reads "" rather than null.
        /// </summary>
        public static readonly DependencyProperty KeyboardTitleProperty = DependencyProperty.RegisterAttached(
            "KeyboardTitle", typeof (string), typeof (Texts), new PropertyMetadata(string.Empty));

        public static string GetKeyboardTitle(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (string)element.GetValue(KeyboardTitleProperty);
        }

        public static void SetKeyboardTitle(UIElement element, string value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(KeyboardTitleProperty, value);
        }

        /// <summary>
        /// Defaults to 0, and nothing in this class applies the limit to a control.
        /// </summary>
        public static readonly DependencyProperty KeyboardInputMaxLengthProperty =
            DependencyProperty.RegisterAttached(
                "KeyboardInputMaxLength", typeof (int), typeof (Texts), new PropertyMetadata(0));

        public static int GetKeyboardInputMaxLength(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (int)element.GetValue(KeyboardInputMaxLengthProperty);
        }

        public static void SetKeyboardInputMaxLength(UIElement element, int value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(KeyboardInputMaxLengthProperty, value);
        }
         
        /// <summary>
        /// Only stored: no callback is registered, so setting it never changes IsEnabled or
        /// appearance here.
        /// </summary>
        public static readonly DependencyProperty LooksEnabledProperty = DependencyProperty.RegisterAttached(
            "LooksEnabled", typeof (bool), typeof (Texts), new PropertyMetadata(false));

        public static bool GetLooksEnabled(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (bool)element.GetValue(LooksEnabledProperty);
        }

        public static void SetLooksEnabled(UIElement element, bool value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(LooksEnabledProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Its callback only acts on TextBox targets; on other elements the value is stored with no
        /// effect.
        /// </summary>
        public static readonly DependencyProperty CapitalizeWordsProperty = DependencyProperty.RegisterAttached(
            "CapitalizeWords", typeof (bool), typeof (Texts), new PropertyMetadata(false, OnCapitalizeWordsChanged));

        public static bool GetCapitalizeWords(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (bool) element.GetValue(CapitalizeWordsProperty);
        }

        public static void SetCapitalizeWords(UIElement element, bool value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(CapitalizeWordsProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Registered without metadata, so it reads null until the first PasswordChanged writes
        /// into it.
        /// </summary>
        public static readonly DependencyProperty BoundPasswordToSourceProperty =
            DependencyProperty.RegisterAttached("BoundPasswordToSource", typeof (string), typeof (Texts));

        /// <summary>
        /// Its callback only acts on PasswordBox targets and subscribes or unsubscribes
        /// HandlePasswordChanged as the value flips.
        /// </summary>
        public static readonly DependencyProperty BindPasswordProperty =
            DependencyProperty.RegisterAttached("BindPasswordProperty", typeof (bool), typeof (Texts),
                new PropertyMetadata(false, OnBindPasswordChanged));

        public static bool GetBindPassword(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (bool) element.GetValue(BindPasswordProperty);
        }

        public static void SetBindPassword(UIElement element, bool value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(BindPasswordProperty, value.ToBoxedBool());
        }

        public static string GetBoundPasswordToSource(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (string) element.GetValue(BoundPasswordToSourceProperty);
        }

        public static void SetBoundPasswordToSource(UIElement element, string value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(BoundPasswordToSourceProperty, value);
        }

        public static readonly DependencyProperty KeyboardTypeProperty = DependencyProperty.RegisterAttached(
            "KeyboardType", typeof (KeyboardStyle), typeof (Texts), new PropertyMetadata(KeyboardStyle.Default));

        public static KeyboardStyle GetKeyboardType(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (KeyboardStyle)element.GetValue(KeyboardTypeProperty);
        }

        public static void SetKeyboardType(UIElement element, KeyboardStyle value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(KeyboardTypeProperty, value);
        }

        /// <summary>
        /// Registered without metadata, so it reads null until set.
        /// </summary>
        public static readonly DependencyProperty CityPhoneCodeProperty =
            DependencyProperty.RegisterAttached("CityPhoneCode", typeof(string), typeof(Texts));

        public static string GetCityPhoneCode(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (string)element.GetValue(CityPhoneCodeProperty);
        }

        public static void SetCityPhoneCode(UIElement element, string value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(CityPhoneCodeProperty, value);
        }
 
        /// <summary>
        /// WPF calls this only when the effective value changes, so true set twice does not
        /// subscribe the handler twice.
        /// </summary>
        private static void OnCapitalizeWordsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null)
            {
                return;
            }
            // Capitalizing before subscribing makes text already present conform, not only later
            // edits.
            if ((bool) e.NewValue)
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
        /// Adapts the TextChanged signature to the TextBox overload; the cast is valid because only
        /// TextBox instances are subscribed.
        /// </summary>
        private static void CapitalizeInput(object sender, TextChangedEventArgs e)
        {
            CapitalizeInput((TextBox) sender);
        }
        
        private static void CapitalizeInput(TextBox textBox)
        {
            // Caret and selection are saved first because assigning Text resets them. For example,
            // with "john smith" and the caret at 4, the caret is put back at 4 in the rewritten
            // text.
            int caretIndex = textBox.CaretIndex;
            int selectionStart = textBox.SelectionStart;
            int selectionLength = textBox.SelectionLength;
            textBox.Text = textBox.Text.CapitalizeWords();
            textBox.CaretIndex = caretIndex;
            // Selection is restored after CaretIndex because setting the caret collapses any
            // selection.
            textBox.SelectionStart = selectionStart;
            textBox.SelectionLength = selectionLength;
        }

        /// <summary>
        /// Non-PasswordBox targets keep the flag with no effect.
        /// </summary>
        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var box = dp as PasswordBox;

            if (box == null)
            {
                return;
            }

            // Both values are always bool here because the property is registered as bool with a
            // false default.
            var wasBound = (bool) (e.OldValue);
            var needToBind = (bool) (e.NewValue);

            // Removing before adding means a change never leaves two subscriptions on the same
            // box.
            if (wasBound)
            {
                box.PasswordChanged -= HandlePasswordChanged;
            }

            if (needToBind)
            {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        /// <summary>
        /// The flow is one-way: a new password is written into BoundPasswordToSource, but setting
        /// that property never changes the box's Password.
        /// </summary>
        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = sender as PasswordBox;

            if (box == null)
            {
                return;
            }

            // set the attached property
            SetBoundPasswordToSource(box, box.Password);
        }
    }
}
