using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление проблемы с заказом доставки
    /// </summary>
    public sealed partial class DeliveryProblemDataEditView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryProblemDataEditView"/> class.
        /// </summary>
        public DeliveryProblemDataEditView()
        {
            // Builds the problem flag, comment box and keyboard toggle declared in the XAML.
            InitializeComponent();
        }
    }
}
