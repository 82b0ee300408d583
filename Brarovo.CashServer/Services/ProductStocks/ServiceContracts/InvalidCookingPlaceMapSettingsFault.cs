/*
 * A data contract carrying three identifiers, for a product, a group and a cooking place type,
 * each serialized as a data member.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.ProductStocks.ServiceContracts
{
	[DataContract]
	internal sealed class InvalidCookingPlaceMapSettingsFault
	{
		[DataMember]
		public Guid ProductId { get; set; }

		[DataMember]
		public Guid GroupId { get; set; }

		[DataMember]
		public Guid CookingPlaceTypeId { get; set; }
	}
}
