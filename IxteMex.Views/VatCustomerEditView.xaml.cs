/*
 * Code-behind for a view whose constructor builds its XAML-declared content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class VatCustomerEditView
    {
        public VatCustomerEditView()
        {
            InitializeComponent();
        }

    }
}
