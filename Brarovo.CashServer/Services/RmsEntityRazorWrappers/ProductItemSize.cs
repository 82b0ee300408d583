/*
 * Captures a product size's Name and KitchenName at construction, so templates do not see later
 * changes to the source size, unlike the read-through wrappers elsewhere.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class ProductItemSize : RF.IProductItemSize
    {
        [NotNull]
        private readonly string name;
        [NotNull]
        private readonly string kitchenName;

        /// <summary>
        /// Only the two strings are kept; the size object is not referenced after construction.
        /// </summary>
        internal ProductItemSize([NotNull] IProductSize productSize)
        {
            if (productSize == null)
                throw new ArgumentNullException(nameof(productSize));
            name = productSize.Name;
            kitchenName = productSize.KitchenName;
        }

        public string Name
        {
            get { return name; }
        }

        public string KitchenName
        {
            get { return kitchenName; }
        }
    }
}
