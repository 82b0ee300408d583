/*
 * Holds a non-empty set of product assembly chart models and the one currently selected, exposed
 * as a dependency property so bindings see changes. The first model is selected on construction.
 */
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;

namespace IxteMex.Model.ProductAssemblyChart
{
  sealed class ContainingProductAssemblyChartsModel : ModelBase<ContainingProductAssemblyChartsModel>, IContainingProductAssemblyChartsModel
  {
    public static readonly System.Windows.DependencyProperty SelectedProductAssemblyChartModelProperty =
      Register((ContainingProductAssemblyChartsModel o) => o.SelectedProductAssemblyChartModel);

    public IReadOnlyCollection<IProductAssemblyChartModel> ProductAssemblyChartModels { get; }

    public ContainingProductAssemblyChartsModel(IReadOnlyCollection<IProductAssemblyChartModel> productAssemblyChartModels)
    {
      // An empty collection is rejected so the constructor always has a first model to select.
      if (!productAssemblyChartModels.Any())
        throw new System.ArgumentException("Product assembly charts models sequence is empty", nameof(productAssemblyChartModels));    

      ProductAssemblyChartModels = productAssemblyChartModels;
      SelectedProductAssemblyChartModel = productAssemblyChartModels.First();
    }

    public IProductAssemblyChartModel SelectedProductAssemblyChartModel
    {
      get { return (IProductAssemblyChartModel)GetValue(SelectedProductAssemblyChartModelProperty); }
      set { SetValue(SelectedProductAssemblyChartModelProperty, value); }   
    }
  }
}
