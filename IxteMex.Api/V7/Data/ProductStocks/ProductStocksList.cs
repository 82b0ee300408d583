/*
 * A collection of product stock entries with a Guid identity from Entity. GetObjectData writes Id
 * and the Stocks list. The private constructor reads Id in the base-constructor call and then
 * restores the list, so every element's type must be serializable.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V7.Data.ProductStocks
{
    [Serializable]
    internal sealed class ProductStocksList: Entity, IProductStocksList, ISerializable
    {
        public ProductStocksList(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The setter is internal. A null list is written as a null entry and comes back as null.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<IProductStock> Stocks { get; internal set; }

        private ProductStocksList(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Stocks = (System.Collections.Generic.IReadOnlyList<IProductStock>) info.GetValue(
                "Stocks",
                typeof(System.Collections.Generic.IReadOnlyList<IProductStock>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Stocks", Stocks);
        }
    }
}
