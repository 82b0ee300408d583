/*
 * Code-behind for the color table info popup view; construction only builds its WPF layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;
namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для InfoColorTablePopupView.xaml
    /// </summary>
    public sealed partial class InfoColorTablePopupView
    {
        public InfoColorTablePopupView()
        {
            // Any code added here that uses named controls belongs after this call.
            InitializeComponent();
        }
    }
}
