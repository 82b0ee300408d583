/*
 * Code-behind for a WPF view on the framework's View base class; the constructor loads the XAML
 * and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Threading;

namespace IxteMex.Views.Maintenance
{
    /// <summary>
    /// Interaction logic for EmergencyCloseCafeSessionView.xaml
    /// </summary>
    public sealed partial class EmergencyCloseCafeSessionView : Common.Ui.MvcFramework.View
    {
        public EmergencyCloseCafeSessionView()
        {
            InitializeComponent();
        }
    }
}
