/*
 * Holds a list of product stocks as an entity with an id, implements IProductStocksList, and
 * serializes the id and the list. Each stock in the list in turn serializes its product and
 * batches.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10Preview2.Data.ProductStocks
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ProductStocksList : IxteMex.Api.Data.Entity, IProductStocksList
    {
        public ProductStocksList(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Only code in this assembly can assign the list. It stays null until assigned, and a null
        /// list round-trips as null.
        /// </summary>
        public IReadOnlyList<IProductStock> Stocks { get; internal set; }

        #region Serialization

        /// <summary>
        /// The id is read inside the base call so the entity base gets it first, then the stock
        /// list is restored.
        /// </summary>
        private ProductStocksList(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Stocks = (IReadOnlyList<IProductStock>)info.GetValue("Stocks", typeof(IReadOnlyList<IProductStock>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            info.AddValue("Stocks", Stocks);
        }
        #endregion

        /// <summary>
        /// Answers IEntity.Id explicitly with the id kept by the entity base.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
