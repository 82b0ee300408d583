/*
 * Product details model: name and description, allergens and weight, photo, assembly chart with
 * image address, food value per 100, and a size list with the selected size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IProductFullInfoModel : IDisposable
    {
        string ProductName { get; set; }
        string ProductDescription { get; }
        IReadOnlyCollection<string> Allergens { get; }
        string WeightInfo { get; }
        /// <summary>
        /// The photo and product name are settable; the other details are read-only.
        /// </summary>
        BitmapImage Photo { get; set; }
        (AssemblyChart assemblyChart, string imageUrl)? AssemblyChartData { get; }
        IProductFoodValueModel FoodValue100 { get; }

        IReadOnlyCollection<IProductSizeModel> DishSizes { get; }

        /// <summary>
        /// Chosen from DishSizes.
        /// </summary>
        IProductSizeModel SelectedProductSize { get; set; }
    }
}
