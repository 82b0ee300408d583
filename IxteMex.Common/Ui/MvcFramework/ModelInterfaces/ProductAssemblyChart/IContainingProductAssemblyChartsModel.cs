/*
 * Holds several assembly chart models as a read-only collection, with one settable selected chart.
 */
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart
{
    public interface IContainingProductAssemblyChartsModel
    {
        IReadOnlyCollection<IProductAssemblyChartModel> ProductAssemblyChartModels { get; }
        IProductAssemblyChartModel SelectedProductAssemblyChartModel { get; set; }
    }
}
