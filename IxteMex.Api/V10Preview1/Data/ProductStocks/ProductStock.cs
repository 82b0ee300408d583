/*
 * Holds the stock of one product (the product, its list of batches and a decimal cook debt) and
 * serializes it by hand without an Id. GetObjectData writes the three keys and the private
 * constructor reads them back. The Batches list is written as a single object, so the formatter
 * also serializes each batch in it.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10Preview1.Data.ProductStocks
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class ProductStock : IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStock, ISerializable
    {
        public ProductStock()
        {
        }

        public IProduct Product { get; set; }

        /// <summary>
        /// Batches has an internal setter, so code outside this assembly can read the list but
        /// cannot replace it.
        /// </summary>
        public IReadOnlyList<IProductBatch> Batches { get; internal set; }

        public decimal CookDebt { get; set; }

        private ProductStock(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            Batches = (IReadOnlyList<IProductBatch>)info.GetValue("Batches", typeof(IReadOnlyList<IProductBatch>));
            CookDebt = (decimal)info.GetValue("CookDebt", typeof(decimal));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("Product", Product);
            info.AddValue("Batches", Batches);
            info.AddValue("CookDebt", CookDebt);
        }
    }
}
