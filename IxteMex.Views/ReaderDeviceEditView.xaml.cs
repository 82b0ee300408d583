/*
 * Code-behind for a WPF view with no code beyond loading its XAML-defined layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.UiTuning;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for ReaderDeviceEditView.xaml
    /// </summary>
    public sealed partial class ReaderDeviceEditView : View
    {
        public ReaderDeviceEditView()
        {
            InitializeComponent();
        }
    }
}
