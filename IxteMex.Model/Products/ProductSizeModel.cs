using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// A size a dish can be ordered in, with the extra cost the size carries there (a combo
    /// group's surcharge; none counts as zero) and, when the dish is known, what the stop list
    /// leaves of the dish in that size (null when the size has no limit).
    /// </summary>
    internal sealed class ProductSizeModel : IProductSizeModel
    {
        public ProductSizeModel(IProduct product, IProductSize baseSize, decimal? additionalCostForSize = null)
            : this(baseSize, additionalCostForSize)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            StopListAmount = ServiceFactory.Instance.StopList.GetAmount(product, baseSize);
        }

        public ProductSizeModel(IProductSize baseSize, decimal? additionalCostForSize = null)
        {
            if (baseSize == null)
                throw new ArgumentNullException(nameof(baseSize));

            BaseSize = baseSize;
            AdditionalCostForSize = additionalCostForSize ?? 0m;
        }

        public IProductSize BaseSize { get; }

        public decimal AdditionalCostForSize { get; }

        public decimal? StopListAmount { get; }
    }
}
