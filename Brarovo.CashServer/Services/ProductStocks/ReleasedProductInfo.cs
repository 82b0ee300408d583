/*
 * Holds one released product as an immutable value: a release id, the product and its amount, all
 * set once by the constructor and then read only through the get-only properties.
 */
using System;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.ProductStocks
{
    /// <summary>
    /// As a struct, a default instance has an empty Guid, a null product and a zero amount, because
    /// only the constructor assigns these fields.
    /// </summary>
    internal struct ReleasedProductInfo
    {
        private readonly Guid id;
        private readonly IProduct product;
        private readonly decimal amount;
        /// <summary>
        /// Release id, product, amount
        /// </summary>
        public ReleasedProductInfo(Guid id, IProduct product, decimal amount)
        {
            this.id = id;
            this.product = product;
            this.amount = amount;
        }

        /// <summary>
        /// Release id
        /// </summary>
        public Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// Product
        /// </summary>
        public IProduct Product
        {
            get { return product; }
        }

        /// <summary>
        /// Amount
        /// </summary>
        public decimal Amount
        {
            get { return amount; }
        }
    }
}
