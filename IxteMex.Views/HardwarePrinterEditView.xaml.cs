/*
 * Code-behind for the printer editing view, a View subclass whose constructor does nothing but
 * build the WPF layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для HardwarePrinterEditView.xaml
    /// </summary>
    public sealed partial class HardwarePrinterEditView : View
    {
        public HardwarePrinterEditView()
        {
            // Controls declared in markup exist only after this call returns.
            InitializeComponent();
        }
    }
}
