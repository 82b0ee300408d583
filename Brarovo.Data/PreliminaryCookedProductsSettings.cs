/*
 * Holds settings for preliminary cooked products: a grid column count that starts at 4, a product
 * list, a flag for showing cooked counts to the cashier that starts false, and a target account.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PreliminaryCookedProductsSettings")]
    public class PreliminaryCookedProductsSettings
    {
        [HasDefaultValue] private int            productsGridColumnsCount = 4;
        /// <summary>
        /// The list is readonly and exposed without a setter, so callers add and remove products in
        /// place and never replace it; it is never null.
        /// </summary>
        [NotNullField, HasDefaultValue] private readonly List<Product>       products = new List<Product>();
        [HasDefaultValue] private bool showCookedProductsCountForCashier = false;
        /// <summary>
        /// May stay null; nothing in this class assigns it except the property setter.
        /// </summary>
        private Account accountTo;

        public int ProductsGridColumnsCount
        {
            get { return productsGridColumnsCount; }
            // No bounds check; zero or a negative count is stored as given.
            set { productsGridColumnsCount = value; }
        }
        public List<Product> Products
        {
            get { return products; }
        }
        public bool ShowCookedProductsCountForCashier
        {
            get { return showCookedProductsCountForCashier; }
            set { showCookedProductsCountForCashier = value; }
        }
        public Account AccountTo
        {
            get { return accountTo; }
            set { accountTo = value; }
        }

        public PreliminaryCookedProductsSettings()
        {
        }
    }
}
