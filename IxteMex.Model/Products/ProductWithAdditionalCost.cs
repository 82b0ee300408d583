using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// A product offered in a combo group with the surcharge the group adds to it (no surcharge
    /// counts as zero).
    /// </summary>
    internal sealed class ProductWithAdditionalCost : IProductWithAdditionalCost
    {
        public ProductWithAdditionalCost(IProductModel product, decimal? additionalCost)
        {
            Product = product;
            AdditionalCost = additionalCost ?? 0m;
        }

        public IProductModel Product { get; }

        public decimal AdditionalCost { get; }

        public bool HasAllergenGroups => Product.HasAllergenGroups;
    }
}
