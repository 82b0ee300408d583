/*
 * Data carriers for stop-list changes. SetStopListItemDto pairs a product and an optional size
 * with an amount. RemoveStopListItemDto names only the product and optional size. Both copy ids
 * out of the product and size entities.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services {
    public sealed class SetStopListItemDto {
        [DataMember]
        public Guid ProductId { get; set; }
        [DataMember]
        public Guid? ProductSizeId { get; set; }
        [DataMember]
        public decimal Amount { get; set; }
        public SetStopListItemDto()
        { }
        /// <summary>
        /// The product must be non-null because its Id is read without a check. A null size leaves
        /// ProductSizeId null.
        /// </summary>
        public SetStopListItemDto(IProduct product, IProductSize productSize, decimal amount) {
            ProductId = product.Id;
            ProductSizeId = productSize?.Id;
            Amount = amount;
        }
    }
    
    /// <summary>
    /// Информация о продукте/размере блюда, который необходимо убрать из стоп-листа
    /// </summary>
    [DataContract]
    public sealed class RemoveStopListItemDto {
        
        /// <summary>
        /// Id продукта
        /// </summary>
        [DataMember]
        public Guid ProductId { get; set; }
        
        /// <summary>
        /// Id размера, может быть null
        /// </summary>
        [DataMember]
        public Guid? ProductSizeId { get; set; }

        public RemoveStopListItemDto() 
        { }
        
        /// <summary>
        /// As with the set DTO, the product's Id is read directly and a null size maps to a null
        /// ProductSizeId.
        /// </summary>
        public RemoveStopListItemDto(IProduct product, IProductSize productSize) {
            ProductId = product.Id;
            ProductSizeId = productSize?.Id;
        }
    }
}
