/*
 * Models a collection of product stock records with an Entity Id, serialized as the Id and the
 * stock list. The private constructor hands the Id to the base and restores the list.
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
    internal sealed class ProductStocksList : IxteMex.Api.Data.Entity, IProductStocksList, ISerializable
    {
		
        public ProductStocksList(Guid id) : base(id)
        {
        }
		
        public IReadOnlyList<IProductStock> Stocks { get; internal set; }
        
        /// <summary>
        /// Id is read in the base call because Entity is constructed before this body runs.
        /// </summary>
        private ProductStocksList(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
        
            this.Stocks = (IReadOnlyList<IProductStock>)info.GetValue("Stocks", typeof(IReadOnlyList<IProductStock>));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            info.AddValue("Id", this.Id);
        
            // The list is stored as one value, and each stock entry in it is then serialized by
            // its own serialization in turn.
            info.AddValue("Stocks", this.Stocks);
        }
    }
}
