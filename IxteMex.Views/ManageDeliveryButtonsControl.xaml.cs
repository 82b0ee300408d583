namespace IxteMex.Views
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using IxteMex.Common.Ui.MvcFramework;

    /// <summary>
    /// Кнопки для управления заказом на доставку
    /// </summary>
    public sealed partial class ManageDeliveryButtonsControl : View
    {
        /// <summary>
        /// Переключатель клавиатуры
        /// </summary>
        public ToggleButton KeyboardToggle => chkKeyboard;

        /// <summary>
        /// The KeyboardToggle property returns chkKeyboard, which is assigned only when
        /// InitializeComponent runs, so it is null before that call.
        /// </summary>
        public ManageDeliveryButtonsControl()
        {
            InitializeComponent();
        }
    }
}
