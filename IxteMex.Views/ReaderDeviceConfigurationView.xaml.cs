/*
 * Code-behind for a WPF view derived from View; the constructor only loads the XAML, which defines
 * all of its content.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.UiTuning;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for ReaderDeviceConfigurationView.xaml
    /// </summary>
    public sealed partial class ReaderDeviceConfigurationView : View
    {
        public ReaderDeviceConfigurationView()
        {
            InitializeComponent();
        }
    }
}
