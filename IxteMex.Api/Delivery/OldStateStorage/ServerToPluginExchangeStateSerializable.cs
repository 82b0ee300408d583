/*
 * XML-persisted state of the server-to-plugin exchange: the highest known sync revision for each
 * stream and lists of the last converted revisions for each entity kind.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxteMex.Api.Delivery.OldStateStorage
{
	[XmlRoot("ServerToPluginExchangeState")]
	public class ServerToPluginExchangeStateSerializable
	{
		public Int32 MaxServerKnownStreetsSyncRevision { get; set; }
		public Int32 MaxServerKnownCustomersSyncRevision { get; set; }
		public Int32 MaxServerKnownOrdersSyncRevision { get; set; }
		public Int32 MaxKnownServerRevision { get; set; }

		/// <summary>
		/// Property names become XML element names, so renaming any of them stops previously stored
		/// state from being read; the lists are not keyed, so nothing prevents duplicate ids.
		/// </summary>
		public List<Guid> UnapdatedDeliveries { get; set; }
		//deliveryId, revision
		public List<RevisionData> LastConvertedDeliveriesRevisions { get; set; }

		//orderId, revision
		public List<RevisionData> LastConvertedOrdersRevisions { get; set; }

		//customerId, revision
		public List<RevisionData> LastConvertedCustomersRevisions { get; set; }

		//streetId, revision
		public List<RevisionData> LastConvertedStreetsRevisions { get; set; }

		//dtoId, revision
		public List<RevisionData> ServerEntitiesRevisions { get; set; }
	}
}
