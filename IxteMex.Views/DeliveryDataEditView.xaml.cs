/*
 * Code-behind for a XAML view whose Init scrolls scrollListBoxOrderBriefInfo to the top;
 * DeliveryClosedOrderView.Init calls it.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;


namespace IxteMex.Views
{
    public sealed partial class DeliveryDataEditView
    {
        public DeliveryDataEditView()
        {
            InitializeComponent();
        }

        public void Init()
        {
            // Скроллит карточку клиента в начало.
            scrollListBoxOrderBriefInfo.ScrollToTop();
        }
    }
}
