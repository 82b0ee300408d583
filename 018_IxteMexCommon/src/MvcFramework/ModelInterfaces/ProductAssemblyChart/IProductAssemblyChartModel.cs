/*
 * Data for a product's assembly chart screen: a page switch between chart and photo, product
 * names, formatted text runs and chart items.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ProductAssemblyChart
{
  public interface IProductAssemblyChartModel
  {
    ProductAssemblyChartPage CurrentPage { get; set; }
    BitmapImage Photo { get; }
    string ProductNameWithOutputComment { get; }
    string ProductKitchenName { get; }
    IReadOnlyCollection<Run> ProductTextData { get; }
    string SummaryText { get; }
    
    IReadOnlyCollection<ProductAssemblyChartItem> Items { get; }
  }
  
  public enum ProductAssemblyChartPage
  {
    AssemblyChartPage = 0,
    /// <summary>
    /// PhotoPage equals 1, directly after AssemblyChartPage at 0.
    /// </summary>
    PhotoPage = 0 + 1,
  }
}
