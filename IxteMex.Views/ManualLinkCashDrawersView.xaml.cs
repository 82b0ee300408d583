namespace IxteMex.Views
{
    using Brarovo.Common.Ui;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using IxteMex.Common.Ui.CustomControls;
    using IxteMex.Common.Ui.MvcFramework;

    /// <summary>
    /// Представление окна ручной привязки счета к ящику.
    /// </summary>
    public sealed partial class ManualLinkCashDrawersView : View
    {
        /// <summary>
        /// Представление окна ручной привязки счета к ящику
        /// </summary>
        public ManualLinkCashDrawersView()
        {
            // InitializeComponent builds lstItems. Each row's template carries its own bind and
            // unbind buttons, so one click acts on that row's cash drawer.
            InitializeComponent();
        }
    }
}
