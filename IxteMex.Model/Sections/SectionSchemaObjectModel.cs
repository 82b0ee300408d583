using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Sections
{
    /// <summary>
    /// One object drawn on a section's schema; a table object carries the model of its table.
    /// </summary>
    internal sealed class SectionSchemaObjectModel : ISectionSchemaObjectModel
    {
        public SectionSchemaObjectModel(IRestaurantSectionObject source, ITableModel tableModel)
        {
            Source = source;
            TableModel = tableModel;
        }

        public IRestaurantSectionObject Source { get; set; }

        public ITableModel TableModel { get; set; }
    }
}
