/*
 * Code-behind for the discount card number input view; constructing it only builds the WPF layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для InputDiscountCardNumberView.xaml
    /// </summary>
    public sealed partial class InputDiscountCardNumberView
    {
        public InputDiscountCardNumberView()
        {
            // Loads the layout, so any logic that touches named controls must follow this line.
            InitializeComponent();
        }
    }
}
