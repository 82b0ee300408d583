using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для CommodityMarkEditView.xaml
    /// </summary>
    public sealed partial class CommodityMarkEditView : View
    {
        /// <summary>
        /// InitializeComponent builds the mark scan layout; named text blocks and buttons are null
        /// before it.
        /// </summary>
        public CommodityMarkEditView()
        {
            InitializeComponent();
        }
    }
}
