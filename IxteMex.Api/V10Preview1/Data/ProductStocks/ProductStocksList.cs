/*
 * Wraps a list of product stocks in a Guid-keyed entity and serializes it by hand: GetObjectData
 * writes "Id" and "Stocks", and the private constructor passes the stored Id to the base entity
 * and restores the list.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10Preview1.Data.ProductStocks
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class ProductStocksList : Api.Data.Entity, IProductStocksList, ISerializable
    {
        public ProductStocksList(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Stocks has an internal setter and stays null after the public constructor until code in
        /// this assembly assigns it; a null list is written and read back as null.
        /// </summary>
        public IReadOnlyList<IProductStock> Stocks { get; internal set; }

        private ProductStocksList(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Stocks = (IReadOnlyList<IProductStock>)info.GetValue("Stocks", typeof(IReadOnlyList<IProductStock>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Stocks", Stocks);
        }
    }
}
