/*
 * Holds the stock of one product as a list of cooked batches plus a decimal cook debt, and
 * implements IProductStock. The batch list travels as an object in the serialized graph, and each
 * batch serializes itself through its own GetObjectData.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10Preview2.Data.ProductStocks
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ProductStock : IProductStock
    {
        public ProductStock()
        {
        }

        public IProduct Product { get; set; }

        /// <summary>
        /// The internal setter limits replacement of the list to this assembly. Batches may be null
        /// if none was assigned before serialization.
        /// </summary>
        public IReadOnlyList<IProductBatch> Batches { get; internal set; }

        public decimal CookDebt { get; set; }

        #region Serialization

        /// <summary>
        /// Product and Batches accept null from the stream. CookDebt must be a stored decimal.
        /// </summary>
        private ProductStock(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            Batches = (IReadOnlyList<IProductBatch>)info.GetValue("Batches", typeof(IReadOnlyList<IProductBatch>));
            CookDebt = (decimal)info.GetValue("CookDebt", typeof(decimal));
        }

        /// <summary>
        /// Writes the three keys the constructor reads, after rejecting a null container.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Product", Product);
            info.AddValue("Batches", Batches);
            info.AddValue("CookDebt", CookDebt);
        }
        #endregion
    }
}
