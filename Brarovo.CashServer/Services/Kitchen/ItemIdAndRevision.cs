/*
 * Serializable pair of a kitchen item id and its revision, optionally with an amount and a
 * processing status for partial processing.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Services.Kitchen
{
	[DataContract]
	public sealed class ItemIdAndRevision
	{
		public ItemIdAndRevision()
		{ }

		public ItemIdAndRevision(Guid itemId, int revision, (decimal, ProductProcessingStatus)? partialProcessingAmount = null)
		{
			ItemId = itemId;
			Revision = revision;
			// With no partial amount, Amount stays 0 and ProcessingStatus keeps its enum default.
			if (partialProcessingAmount != null)
			{
				Amount = partialProcessingAmount.Value.Item1;
				ProcessingStatus = partialProcessingAmount.Value.Item2;
			}
		}

		[DataMember]
		public Guid ItemId { get; set; }

		[DataMember]
		public int Revision { get; set; }

		[DataMember]
		public ProductProcessingStatus ProcessingStatus { get; set; }

		[DataMember]
		public decimal Amount { get; set; }
	}
}
