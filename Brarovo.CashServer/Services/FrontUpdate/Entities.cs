/*
 * Holds data-contract types that carry only serializable properties and no logic. They describe
 * unknown terminals, entity revision conflicts, missing entity locks, invalid entities, and
 * batches of updated entities in serialized form.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.FrontUpdate
{
	[DataContract]
	internal sealed class UnknownTerminal
	{
		[DataMember]
		public Guid TerminalId { get; set; }
	}

	[DataContract]
	internal sealed class EntityRevisionMismatch
	{
		/// <summary>
		/// Carries two revision numbers for one entity, one labelled for the main cash and one for
		/// the terminal, so both sides of a mismatch travel together.
		/// </summary>
		[DataMember]
		public int MainCashEntityRevision { get; set; }

		[DataMember]
		public int TerminalEntityRevision { get; set; }

		[DataMember]
		public Guid EntityId { get; set; }

		[DataMember]
		public string EntityType { get; set; }
	}

	[DataContract]
	internal sealed class MissingEntityLock
	{
		[DataMember]
		public Guid EntityId { get; set; }

		[DataMember]
		public string EntityType { get; set; }

		[DataMember]
		public Guid LockedTerminalId { get; set; }
	}

	[DataContract]
	internal sealed class InvalidEntityInfo
	{
		[DataMember]
		public Guid EntityId { get; set; }

		[DataMember]
		public int Revision { get; set; }
	}

	[DataContract]
	internal sealed class UpdatedEntitiesCollection
	{
		[DataMember]
		public UpdatedEntityWrapper[] UpdatedEntities { get; set; }

		/// <summary>
		/// Marks that UpdatedEntities may not hold every pending update.
		/// </summary>
		[DataMember]
		public bool IsIncomplete { get; set; }
	}

	[DataContract]
	internal sealed class UpdatedEntityWrapper
	{
		[DataMember]
		public Guid EntityId { get; set; }

		[DataMember]
		public Guid LastChangedTerminalId { get; set; }

		[DataMember]
		public int SyncRevision { get; set; }

		/// <summary>
		/// The entity travels as a string, so the receiver must deserialize it itself, using
		/// EntityId and SyncRevision to identify it.
		/// </summary>
		[DataMember]
		public string SerializedEntity { get; set; }
	}
}
