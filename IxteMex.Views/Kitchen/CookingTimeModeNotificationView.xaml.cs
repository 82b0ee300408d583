/*
 * Code-behind for a WPF view built on the framework's View base class; its constructor only loads
 * the XAML markup.
 */
namespace IxteMex.Views.Kitchen
{
    /// <summary>
    /// Interaction logic for CookingTimeModeNotificationView.xaml
    /// </summary>
    public sealed partial class CookingTimeModeNotificationView : Common.Ui.MvcFramework.View
    {
        public CookingTimeModeNotificationView()
        {
            InitializeComponent();
        }
    }
}
