/*
 * Numpad is a keypad control that only routes input and keeps no value of its own. It declares six
 * routed commands, and its static constructor binds handlers for them once for the whole Numpad
 * type. Each handler checks its command parameter and then passes the key press to the
 * INumpadStateProvider taken from the Numpad's DataContext. That provider builds the input and
 * reports whether backspace is allowed. When the DataContext is not such a provider, every command
 * quietly does nothing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxteMex.Common.Ui.CustomControls.Numpad
{
    public sealed class Numpad : Control
    {
        #region Numpad commands

        public static readonly RoutedUICommand DigitPressingCommand;
        public static readonly RoutedUICommand LetterPressingCommand;
        public static readonly RoutedUICommand DecimalSeparatorPressingCommand;
        public static readonly RoutedUICommand ResetPressingCommand;
        public static readonly RoutedUICommand DenominationPressingCommand;
        public static readonly RoutedUICommand BackspacePressingCommand;

        /// <summary>
        /// Setting Numpad as the owner type ties each command's name and text to this control.
        /// </summary>
        private static RoutedUICommand CreateCommand(string text, string name)
        {
            return new RoutedUICommand(text, name, typeof(Numpad));
        }

        static Numpad()
        {
            DigitPressingCommand = CreateCommand("Numpad digit pressing", "DigitPressing");
            LetterPressingCommand = CreateCommand("Numpad letter pressing", "LetterPressing");
            DecimalSeparatorPressingCommand = CreateCommand("Numpad decimal separator pressing", "DecimalSeparatorPressing");
            ResetPressingCommand = CreateCommand("Reset input", "ResetPressing");
            DenominationPressingCommand = CreateCommand("Denomination button pressing", "DenominationPressing");
            BackspacePressingCommand = CreateCommand("Erase last symbol", "BackspacePressing");

            // These are class-level bindings, so every Numpad instance handles the commands
            // without adding bindings of its own. Backspace is the only command here with a
            // CanExecute handler.
            var commandBindings = new[]
                {
                    new CommandBinding(LetterPressingCommand, LetterPressingCommandExecuted),
                    new CommandBinding(DigitPressingCommand, DigitPressingCommandExecuted),
                    new CommandBinding(DecimalSeparatorPressingCommand, DecimalSeparatorPressingCommandExecuted),
                    new CommandBinding(ResetPressingCommand, ResetPressingCommandExecuted),
                    new CommandBinding(DenominationPressingCommand, DenominationPressingCommandExecuted),
                    new CommandBinding(BackspacePressingCommand, BackspacePressingCommandExecuted, BackspacePressingCommandCanExecute),
                };

            // Each binding is registered against typeof(Numpad), so it applies to any command
            // routed to a Numpad.
            commandBindings.ForEach(binding => CommandManager.RegisterClassCommandBinding(typeof(Numpad), binding));
        }

        /// <summary>
        /// A parameter that is null or not a string is ignored, and no error is raised.
        /// </summary>
        private static void LetterPressingCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var letter = args.Parameter as string;
            if (letter == null)
            {
                return;
            }

            ExecuteCommand(sender, p => p.ProcessLetterPressing(letter));
        }

        /// <summary>
        /// The parameter must be a boxed int from 0 to 9, or an Exception is thrown. For example,
        /// CommandParameter="5" written in XAML arrives as the string "5" and throws, while an int
        /// 5 is passed on to the provider.
        /// </summary>
        private static void DigitPressingCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (!(args.Parameter is int))
            {
                throw new Exception("Сommand parameter value must be of type System.Int32.");
            }
            var digit = (int)args.Parameter;
            if (digit < 0 || digit > 9)
            {
                throw new Exception(String.Format("Parameter value cannot be less than 0 or greater than 9 (actual value: {0}).", digit));
            }

            ExecuteCommand(sender, p => p.ProcessDigitPressing(digit));
        }

        private static void DecimalSeparatorPressingCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            ExecuteCommand(sender, p => p.ProcessDecimalSeparatorPressing());
        }

        private static void ResetPressingCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            ExecuteCommand(sender, p => p.ProcessResetPressing());
        }

        /// <summary>
        /// The denomination must be a boxed int of at least 1. For example, 0 throws, while 100 is
        /// forwarded as ProcessDenominationPressing(100).
        /// </summary>
        private static void DenominationPressingCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (!(args.Parameter is int))
            {
                throw new Exception("Command parameter value must be of type System.Int32.");
            }
            var nominal = (int)args.Parameter;
            if (nominal < 1)
            {
                throw new Exception(String.Format("Parameter value cannot be less than 1 (actual value: {0}).", nominal));
            }

            ExecuteCommand(sender, p => p.ProcessDenominationPressing(nominal));
        }

        private static void BackspacePressingCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            ExecuteCommand(sender, p => p.ProcessBackspacePressing());
        }

        /// <summary>
        /// The command is enabled only when a provider is present and both BackspaceSupported and
        /// BackspaceEnabled equal true.
        /// </summary>
        private static void BackspacePressingCommandCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            var provider = TryGetStateProvider(sender);

            args.CanExecute = provider != null
                && provider.BackspaceSupported == true
                && provider.BackspaceEnabled == true;
        }

        /// <summary>
        /// Every Executed handler funnels through here. When the DataContext is not a provider, the
        /// action is skipped.
        /// </summary>
        private static void ExecuteCommand(object sender, Action<INumpadStateProvider> command)
        {
            var provider = TryGetStateProvider(sender);
            if (provider != null)
            {
                command(provider);
            }
        }

        /// <summary>
        /// The cast assumes the sender is a Numpad, which the class bindings above ensure. If the
        /// DataContext has the wrong type, this returns null.
        /// </summary>
        private static INumpadStateProvider TryGetStateProvider(object sender)
        {
            var numpad = (Numpad)sender;
            var provider = numpad.DataContext as INumpadStateProvider;
            return provider;
        }

        #endregion
    }
}
