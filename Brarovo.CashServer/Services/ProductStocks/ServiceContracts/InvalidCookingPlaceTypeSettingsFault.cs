/*
 * A data contract whose only serialized data member is a product identifier.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.ProductStocks.ServiceContracts
{
	[DataContract]
	internal sealed class InvalidCookingPlaceTypeSettingsFault
	{
		[DataMember]
		public Guid ProductId { get; set; }
	}
}
