/*
 * Code-behind for a WPF view on the framework's View base class; it only loads its XAML markup.
 */
using System.Windows;

namespace IxteMex.Views.Maintenance
{
    /// <summary>
    /// Interaction logic for ManualResetLocksView.xaml
    /// </summary>
    public sealed partial class ManualResetLocksView : Common.Ui.MvcFramework.View
    {
        public ManualResetLocksView()
        {
            InitializeComponent();
        }
    }
}
