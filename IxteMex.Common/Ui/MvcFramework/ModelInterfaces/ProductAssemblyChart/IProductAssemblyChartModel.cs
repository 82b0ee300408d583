/*
 * Display data for a product's assembly chart. It offers a WPF photo and text runs, names, a
 * summary, output weight and chart items, plus a settable current page.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart
{
    /// <summary>
    /// Values are explicit, 0 and 1, so they stay fixed if the members are reordered.
    /// </summary>
    public enum ProductAssemblyChartPage
    {
        AssemblyChartPage = 0,
        PhotoPage = 1
    }

    public interface IProductAssemblyChartModel
    {
        Boolean AssemblyChartIsNull { get; }
        System.Windows.Media.Imaging.BitmapImage Photo { get; }
        String ProductNameWithOutputComment { get; }
        String ProductKitchenName { get; }
        IReadOnlyCollection<System.Windows.Documents.Run> ProductTextData { get; }
        String SummaryText { get; }
        Decimal OutputWeight { get; }
        IReadOnlyCollection<ProductAssemblyChartItem> Items { get; }
        ProductAssemblyChartPage CurrentPage { get; set; }
    }
}
