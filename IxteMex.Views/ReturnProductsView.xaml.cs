/*
 * Code-behind for the return-products view, holding only a constructor that loads the elements
 * declared in the matching XAML through InitializeComponent.
 */
namespace IxteMex.Views
{
    using Brarovo.Common.Ui.MvcFramework.Views;
    using Brarovo.Common.Ui.MvcFramework.ViewSections;
    using Brarovo.Framework;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.Screens;
    using IxteMex.Common.Ui.MvcFramework.ViewSectionsLocation;
    using IxteMex.Common.Ui.UserControls.Constants;
    using IxteMex.Common.Ui.ValueConverters;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.Controllers;

    /// <summary>
    /// Логика взаимодействия для ReturnProductsView.xaml
    /// </summary>
    public sealed partial class ReturnProductsView
    {
        public ReturnProductsView()
        {
            // Must run during construction, because without it none of the markup-declared content
            // would be built before the view is shown.
            InitializeComponent();
        }
    }
}
