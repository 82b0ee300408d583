/*
 * Data-contract record of a product id, an optional size id and an amount difference, built either
 * from a product/size/amount tuple or from a product/size pair.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services {
    [DataContract]
    public sealed class ProductIdAndAmountDifference {
        [DataMember]
        public Guid ProductId { get; set; }
        [DataMember]
        public Guid? ProductSizeId { get; set; }
        [DataMember]
        public decimal AmountDifference { get; set; }
        public ProductIdAndAmountDifference() 
        { }
        public ProductIdAndAmountDifference((IProduct, IProductSize, decimal) productAndAmountDifference) {
            ProductId = productAndAmountDifference.Item1.Id;
            // A null size gives a null ProductSizeId. The product must be non-null, because its Id
            // is read without a check.
            ProductSizeId = productAndAmountDifference.Item2?.Id;
            AmountDifference = productAndAmountDifference.Item3;
        }
        /// <summary>
        /// This overload leaves AmountDifference at its default of 0.
        /// </summary>
        public ProductIdAndAmountDifference((IProduct, IProductSize) productAndSize) {
            ProductId = productAndSize.Item1.Id;
            ProductSizeId = productAndSize.Item2?.Id;
        }
    }
}
