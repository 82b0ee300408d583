/*
 * Models a batch of a product with its cooking time and decimal amount, serialized as two named
 * values with no Id, since it derives from no Entity.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V5.Data.ProductStocks
{
    [Serializable]
    internal sealed class ProductBatch : IProductBatch, ISerializable
    {
		
        public ProductBatch()
        {
        }
		
        /// <summary>
        /// CookingTime here is a non-nullable DateTime, a point in time that defaults to
        /// DateTime.MinValue, unlike the TimeSpan CookingTime of kitchen items.
        /// </summary>
        public DateTime CookingTime { get; set; }
        
        public Decimal Amount { get; set; }
        
        /// <summary>
        /// Reads back exactly the two keys written in GetObjectData.
        /// </summary>
        private ProductBatch(SerializationInfo info, StreamingContext context)
        {
        
            this.CookingTime = (DateTime)info.GetValue("CookingTime", typeof(DateTime));
        
            this.Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            info.AddValue("CookingTime", this.CookingTime);
        
            info.AddValue("Amount", this.Amount);
        }
    }
}
