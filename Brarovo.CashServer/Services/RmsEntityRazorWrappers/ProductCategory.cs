/*
 * Wraps a cash-server product category for print templates, exposing its Name, read live from the
 * wrapped object.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class ProductCategory : RF.IProductCategory
    {
        [NotNull]
        private readonly Data.IProductCategory productCategory;

        /// <summary>
        /// The null check guarantees that Name always has a wrapped object to read from.
        /// </summary>
        internal ProductCategory(Data.IProductCategory productCategory)
        {
            if (productCategory == null)
                throw new ArgumentNullException(nameof(productCategory));
            this.productCategory = productCategory;
        }

        public string Name { get { return productCategory.Name; } }
    }
}
