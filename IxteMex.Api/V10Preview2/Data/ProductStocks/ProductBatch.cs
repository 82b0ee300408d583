/*
 * Records one cooked batch of a product as a cooking time and a decimal amount, implements
 * IProductBatch, and serializes both under their property names.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10Preview2.Data.ProductStocks
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ProductBatch : IProductBatch
    {
        public ProductBatch()
        {
        }

        public DateTime CookingTime { get; set; }

        public decimal Amount { get; set; }

        #region Serialization
        /// <summary>
        /// Both values are non-nullable, so the stream must hold a DateTime and a decimal under
        /// these keys, or the casts fail.
        /// </summary>
        private ProductBatch(SerializationInfo info, StreamingContext context)
        {
            CookingTime = (DateTime)info.GetValue("CookingTime", typeof(DateTime));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
        }

        /// <summary>
        /// Requires the SerializationFormatter permission of direct callers, rejects a null
        /// container, then writes the two keys.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("Amount", Amount);
        }
        #endregion
    }
}
