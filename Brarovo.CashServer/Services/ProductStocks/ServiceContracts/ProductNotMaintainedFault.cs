/*
 * An empty data contract with no members, so its type alone carries the meaning.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.ProductStocks.ServiceContracts
{
	[DataContract]
	internal sealed class ProductNotMaintainedFault
	{
	}
}
