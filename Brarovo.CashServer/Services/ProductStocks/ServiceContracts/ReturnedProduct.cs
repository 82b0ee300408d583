/*
 * The serializable counterpart of ReturnedProductInfo, which refers to the product by its Guid
 * instead of holding it, alongside the return id, the amount and the print time.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.ProductStocks.ServiceContracts
{
	[DataContract]
	internal sealed class ReturnedProduct
	{
		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public Guid ProductId { get; set; }

		[DataMember]
		public decimal Amount { get; set; }

		[DataMember]
		public DateTime PrintTime { get; set; }
	}
}
