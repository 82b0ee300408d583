/*
 * A data contract that reports one decimal value, the available amount, as its data member.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.ProductStocks.ServiceContracts
{
	[DataContract]
	internal sealed class NotEnoughProductAmountFault
	{
		[DataMember]
		public decimal AvailableAmount { get; set; }
	}
}
