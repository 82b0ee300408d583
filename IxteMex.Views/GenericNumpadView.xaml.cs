/*
 * Code-behind for a WPF view that just loads its XAML layout when constructed.
 */
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class GenericNumpadView
    {
        public GenericNumpadView()
        {
            InitializeComponent();
        }
    }
}
