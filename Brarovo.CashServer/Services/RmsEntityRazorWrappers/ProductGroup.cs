/*
 * Wraps a cash-server product group for print templates, exposing its Name and its Num field, both
 * read live.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class ProductGroup : RF.IProductGroup
    {
        [NotNull]
        private readonly Data.IProductGroup productGroup;

        internal ProductGroup(Data.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            this.productGroup = productGroup;
        }

        public string Name
        {
            get { return productGroup.Name; }
        }

        public string Article
        {
            // Templates see the group's Num under the name Article, matching Product.Article.
            get { return productGroup.Num; }
        }
    }
}
