using System.Windows;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление окна "Доставка (Настройки)".
    /// </summary>
    public partial class DeliverySettingsView
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DeliverySettingsView"/>.
        /// </summary>
        public DeliverySettingsView()
        {
            // Wires the order service type list and timer checkboxes declared in the XAML.
            InitializeComponent();
        }
    }
}
