/*
 * Code-behind for the reserves section schema view, whose only member is a constructor that loads
 * the XAML-defined content before the view is used.
 */
namespace IxteMex.Views
{
    using Brarovo.CashServer.Services.Controllers;
    using Brarovo.Common.Ui.MvcFramework.Views;
    using Brarovo.Common.Ui.MvcFramework.ViewSections;
    using Brarovo.Framework;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.Controllers;
    using IxteMex.Common.Ui.MvcFramework.ViewSectionsLocation;
    using IxteMex.Common.Ui.ValueConverters;

    /// <summary>
    /// Логика взаимодействия для ReservesSectionSchemaView.xaml
    /// </summary>
    public sealed partial class ReservesSectionSchemaView
    {
        public ReservesSectionSchemaView()
        {
            // Builds the elements declared in the markup, so they exist once construction ends.
            InitializeComponent();
        }
    }
}
