/*
 * Code-behind for the popup with additional return-products operations; the constructor only calls
 * InitializeComponent to build the elements declared in its XAML.
 */
namespace IxteMex.Views
{
    using Brarovo.Common.Ui.MvcFramework.Views;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.Controllers;

    /// <summary>
    /// Логика взаимодействия для ReturnProductsAdditionalOperationsPopupView.xaml
    /// </summary>
    public sealed partial class ReturnProductsAdditionalOperationsPopupView
    {
        public ReturnProductsAdditionalOperationsPopupView()
        {
            // Runs first so the markup-declared content exists once the popup is constructed.
            InitializeComponent();
        }
    }
}
