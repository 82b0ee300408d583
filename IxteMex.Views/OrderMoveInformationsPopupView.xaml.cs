/*
 * Code-behind for a popup view whose constructor only builds its content from the matching XAML
 * markup, adding no behavior.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление всплывающего окна с информацией о разрешенных операциях при перемещении заказа.
    /// </summary>
    public partial class OrderMoveInformationsPopupView
    {
        
        public OrderMoveInformationsPopupView()
        {
            InitializeComponent();
        }
    }
}
