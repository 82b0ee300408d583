/*
 * Code-behind for the view that returns products from an order; its constructor only loads the
 * XAML content. Unlike the other views here, the class is not sealed, so it can be subclassed.
 */
namespace IxteMex.Views
{
    using Brarovo.Common.Ui.MvcFramework.Views;
    using Brarovo.Common.Ui.MvcFramework.ViewSections;
    using Brarovo.Framework;
    using IxteMex.Common.Ui.MvcFramework.Screens;
    using IxteMex.Common.Ui.MvcFramework.ViewSectionsLocation;
    using IxteMex.Common.Ui.UserControls.Constants;
    using IxteMex.Common.Ui.ValueConverters;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.Controllers;

    /// <summary>
    /// Логика взаимодействия для ReturnProductsFromOrderView.xaml
    /// </summary>
    public partial class ReturnProductsFromOrderView
    {
        public ReturnProductsFromOrderView()
        {
            // Builds the elements declared in the markup, so they are available once construction
            // ends.
            InitializeComponent();
        }
    }
}
