/*
 * A data contract that returns product stocks already serialized into one string, together with an
 * integer revision and a dictionary from Guid to Guid.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.ProductStocks.ServiceContracts
{
	[DataContract]
	internal sealed class ProductStocksResponse
	{
		[DataMember]
		public string SerializedProductStocks { get; set; }

		[DataMember]
		public int Revision { get; set; }

		[DataMember]
        public Dictionary<Guid, Guid> ClientRevisions { get; set; }
	}
}
