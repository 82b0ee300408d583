/*
 * The serializable counterpart of ReleasedProductInfo, which refers to the product by its Guid
 * instead of holding it, alongside the release id and amount.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.ProductStocks.ServiceContracts
{
	[DataContract]
	internal sealed class ReleasedProduct
	{
		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public Guid ProductId { get; set; }

		[DataMember]
		public decimal Amount { get; set; }
	}
}
