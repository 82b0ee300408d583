/*
 * Code-behind for the digit-string input view; its constructor just builds the WPF layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для InputDigitStringView.xaml
    /// </summary>
    public sealed partial class InputDigitStringView
    {
        public InputDigitStringView()
        {
            // Builds the element tree and wires named controls before anything else runs.
            InitializeComponent();
        }
    }
}
