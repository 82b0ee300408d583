using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// A product of the menu tree: the server product with its stop-list state, its remainder,
    /// its stock batches' expiration and the price the menu shows.
    /// </summary>
    internal sealed class ProductModel : ProductTreeNodeModel, IProductModel
    {
        private bool isInStopList;
        private bool hasAllergenGroups;
        private decimal menuPrice;
        private decimal remainingAmount;
        private string stockBatchesExpirationInfo;
        private TimeSpan? stockBatchesExpirationTime;

        public ProductModel(IProduct product)
            : base(product.Id)
        {
            BaseProduct = product;
        }

        public IProduct BaseProduct { get; private set; }

        public ICookingPlaceType CookingPlaceType => BaseProduct.CookingPlaceType;

        public string KitchenName => BaseProduct.KitchenName;

        public bool IsInStopList { get => isInStopList; set => Set(ref isInStopList, value, nameof(IsInStopList)); }

        public bool HasAllergenGroups { get => hasAllergenGroups; set => Set(ref hasAllergenGroups, value, nameof(HasAllergenGroups)); }

        public decimal MenuPrice { get => menuPrice; set => Set(ref menuPrice, value, nameof(MenuPrice)); }

        public decimal RemainingAmount { get => remainingAmount; private set => Set(ref remainingAmount, value, nameof(RemainingAmount)); }

        public string StockBatchesExpirationInfo { get => stockBatchesExpirationInfo; set => Set(ref stockBatchesExpirationInfo, value, nameof(StockBatchesExpirationInfo)); }

        public TimeSpan? StockBatchesExpirationTime { get => stockBatchesExpirationTime; set => Set(ref stockBatchesExpirationTime, value, nameof(StockBatchesExpirationTime)); }

        /// <summary>
        /// The stop-list state and the remainder the stop list gives for the product.
        /// </summary>
        internal void UpdateStopList(bool inStopList, decimal remainder)
        {
            IsInStopList = inStopList;
            RemainingAmount = remainder;
        }

        protected override void UpdateEntity(IProductTreeEntity entity)
        {
            BaseProduct = (IProduct)entity;
        }

        protected override string GetLocalizedName(IProductTreeEntity entity) => ((IProduct)entity).GetLocalizedName();
    }
}
