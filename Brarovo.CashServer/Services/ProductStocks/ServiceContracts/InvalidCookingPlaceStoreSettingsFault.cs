/*
 * A data contract pairing a product identifier with a cooking place identifier, both serialized as
 * data members.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.ProductStocks.ServiceContracts
{
	[DataContract]
	internal sealed class InvalidCookingPlaceStoreSettingsFault
	{
		[DataMember]
		public Guid ProductId { get; set; }

		[DataMember]
		public Guid CookingPlaceId { get; set; }
	}
}
