/*
 * Models a stock record for one product: the product, its list of batches and a decimal CookDebt,
 * serialized as three named values without an Id. GetObjectData stores the batch list as a single
 * value, and each batch, such as a ProductBatch, is then written through its own serialization.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V5.Data.ProductStocks
{
    [Serializable]
    internal sealed class ProductStock : IProductStock, ISerializable
    {
		
        public ProductStock()
        {
        }
		
        public IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct Product { get; set; }
        
        /// <summary>
        /// Only this assembly can assign Batches. A null list is stored and restored as null, not
        /// as an empty list.
        /// </summary>
        public IReadOnlyList<IProductBatch> Batches { get; internal set; }
        
        public Decimal CookDebt { get; set; }
        
        /// <summary>
        /// If the Product, Batches or CookDebt key is missing, GetValue throws
        /// SerializationException.
        /// </summary>
        private ProductStock(SerializationInfo info, StreamingContext context)
        {
        
            this.Product = (IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct)info.GetValue("Product", typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct));
        
            this.Batches = (IReadOnlyList<IProductBatch>)info.GetValue("Batches", typeof(IReadOnlyList<IProductBatch>));
        
            this.CookDebt = (Decimal)info.GetValue("CookDebt", typeof(Decimal));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            info.AddValue("Product", this.Product);
        
            info.AddValue("Batches", this.Batches);
        
            info.AddValue("CookDebt", this.CookDebt);
        }
    }
}
