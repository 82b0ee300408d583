/*
 * Translates a WPF key press into numpad actions. Backspace, Delete, the decimal key and both
 * top-row and keypad digit keys call the matching numpad method. A key that is acted on is marked
 * handled. Ignored keys return without marking the event, including Backspace or the decimal key
 * when the numpad does not support or enable them.
 */
using System;
using IxteMex.Common.Ui.CustomControls.Numpad;

// ReSharper disable once CheckNamespace
namespace IxteMex.Controllers.Extensions
{
    /// <summary>
    /// Методы расширения для работы с поставщиком состояния нумпада <see cref="INumpadStateProvider"/>
    /// </summary>
    public static class NumpadStateProviderExtensions
    {
        /// <summary>
        /// Обрабатывает нажатие клавиши <paramref name="e"/>
        /// </summary>
        /// <param name="numpad">Поставщик состояния </param>
        public static void HandleKeyPress(this INumpadStateProvider numpad, System.Windows.Input.KeyEventArgs e)
        {
            if (numpad == null)
                throw new ArgumentNullException(nameof(numpad));

            switch (e.Key)
            {
                case System.Windows.Input.Key.Back:
                    // Backspace needs both support and the current enabled state; otherwise the
                    // key returns with the event still unhandled.
                    if (!numpad.BackspaceSupported || !numpad.BackspaceEnabled)
                        return;
                    numpad.ProcessBackspacePressing();
                    break;

                case System.Windows.Input.Key.Delete:
                    // Delete has no support check and always resets the numpad.
                    numpad.ProcessResetPressing();
                    break;

                // Without decimal separator support the decimal key is ignored and left unhandled.
                case System.Windows.Input.Key.Decimal:
                    if (!numpad.DecimalSeparatorSupported)
                        return;
                    numpad.ProcessDecimalSeparatorPressing();
                    break;

                // Top-row and keypad digit keys map to the same digit, e.g. D7 and NumPad7 both
                // send 7.
                case System.Windows.Input.Key.D0:
                case System.Windows.Input.Key.NumPad0:
                    numpad.ProcessDigitPressing(0);
                    break;

                case System.Windows.Input.Key.D1:
                case System.Windows.Input.Key.NumPad1:
                    numpad.ProcessDigitPressing(1);
                    break;

                case System.Windows.Input.Key.D2:
                case System.Windows.Input.Key.NumPad2:
                    numpad.ProcessDigitPressing(2);
                    break;

                case System.Windows.Input.Key.D3:
                case System.Windows.Input.Key.NumPad3:
                    numpad.ProcessDigitPressing(3);
                    break;

                case System.Windows.Input.Key.D4:
                case System.Windows.Input.Key.NumPad4:
                    numpad.ProcessDigitPressing(4);
                    break;

                case System.Windows.Input.Key.D5:
                case System.Windows.Input.Key.NumPad5:
                    numpad.ProcessDigitPressing(5);
                    break;

                case System.Windows.Input.Key.D6:
                case System.Windows.Input.Key.NumPad6:
                    numpad.ProcessDigitPressing(6);
                    break;

                case System.Windows.Input.Key.D7:
                case System.Windows.Input.Key.NumPad7:
                    numpad.ProcessDigitPressing(7);
                    break;

                case System.Windows.Input.Key.D8:
                case System.Windows.Input.Key.NumPad8:
                    numpad.ProcessDigitPressing(8);
                    break;

                case System.Windows.Input.Key.D9:
                case System.Windows.Input.Key.NumPad9:
                    numpad.ProcessDigitPressing(9);
                    break;

                // Operator and help keys are listed explicitly but, like the default branch,
                // return before Handled is set.
                case System.Windows.Input.Key.Help:
                case System.Windows.Input.Key.Multiply:
                case System.Windows.Input.Key.Add:
                case System.Windows.Input.Key.Separator:
                case System.Windows.Input.Key.Subtract:
                    return;

                default:
                    return;
            }

            // Reached only after a key was processed; every return above skips it, leaving the
            // event for other handlers.
            e.Handled = true;
        }
    }
}
