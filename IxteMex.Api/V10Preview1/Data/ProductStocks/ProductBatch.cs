/*
 * Holds one stock batch, its cooking time and decimal amount, and serializes it by hand under the
 * keys "CookingTime" and "Amount", which the private constructor reads back.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V10Preview1.Data.ProductStocks
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class ProductBatch : IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductBatch, ISerializable
    {
        public ProductBatch()
        {
        }

        public DateTime CookingTime { get; set; }

        public decimal Amount { get; set; }

        private ProductBatch(SerializationInfo info, StreamingContext context)
        {
            // CookingTime is a non-nullable DateTime, so a stream without this key throws
            // SerializationException, and a null value stored under it fails the cast.
            CookingTime = (DateTime)info.GetValue("CookingTime", typeof(DateTime));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("Amount", Amount);
        }
    }
}
