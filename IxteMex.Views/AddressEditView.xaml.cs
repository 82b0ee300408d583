/*
 * Code-behind for a View subclass that does nothing beyond loading its XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class AddressEditView : View
    {
        public AddressEditView()
        {
            InitializeComponent();
        }
        
    }
}
