/*
 * Code-behind for a WPF view that only loads its XAML; all layout and behaviour live in the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.UiTuning;
using IxteMex.Common;
using System.Windows.Markup;
using IxteMex.Common.Ui.CustomControls;

namespace IxteMex.Views
{
	/// <summary>
	/// Interaction logic for ReserveEditView.xaml
	/// </summary>
    public sealed partial class ReserveEditView : View
    {
        public ReserveEditView()
        {
            InitializeComponent();
        }
    }
}
