/*
 * Code-behind for a WPF view that adds no logic of its own; its content comes entirely from the
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.UiTuning;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for QuantityChangerView.xaml
    /// </summary>
    public sealed partial class QuantityChangerView : View
    {
        public QuantityChangerView()
        {
            InitializeComponent();
        }
    }
}
