/*
 * Code-behind for a WPF view whose only job is loading its XAML-defined layout.
 */
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class ExternalCompanySearchView
    {
        public ExternalCompanySearchView()
        {
            InitializeComponent();
        }
    }
}
