using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Окно выбора типов заказов доставки
    /// </summary>
    public partial class DeliveryOrderTypeChooserView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryOrderTypeChooserView"/> class.
        /// </summary>
        public DeliveryOrderTypeChooserView()
        {
            // Click handlers named in the XAML, such as the order-type filter buttons, must exist
            // on this class or the markup fails to compile.
            InitializeComponent();
        }
    }
}
