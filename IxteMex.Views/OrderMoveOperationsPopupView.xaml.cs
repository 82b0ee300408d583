namespace IxteMex.Views
{
    /// <summary>
    /// Окошко переноса блюд/гостей из заказа.
    /// </summary>
    public sealed partial class OrderMoveOperationsPopupView
    {
        public OrderMoveOperationsPopupView()
        {
            // Every click handler is wired in XAML to the base view.
            InitializeComponent();
        }
    }
}
