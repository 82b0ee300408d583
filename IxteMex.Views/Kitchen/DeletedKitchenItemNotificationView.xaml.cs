/*
 * Code-behind for a WPF view on the framework's View base class; construction just loads its XAML
 * layout.
 */
namespace IxteMex.Views.Kitchen
{
    /// <summary>
    /// Interaction logic for DeletedKitchenItemNotificationView.xaml
    /// </summary>
    public sealed partial class DeletedKitchenItemNotificationView : Common.Ui.MvcFramework.View
    {
        public DeletedKitchenItemNotificationView()
        {
            InitializeComponent();
        }
    }
}
