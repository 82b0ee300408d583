using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class DeliveryClosedOrderView
    {
        public DeliveryClosedOrderView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets both scroll positions on every call: the closed delivery's info panel first, then
        /// the customer card inside the nested edit view.
        /// </summary>
        public void Init()
        {
            // Скроллит информацию о закрытой доставке в начало.
            closedDeliveryInfo.ScrollToTop();
			// Инициализация некоторых значений в DeliveryDataEditView.
	        deliveryDataEditView.Init();
        }
    }
}
