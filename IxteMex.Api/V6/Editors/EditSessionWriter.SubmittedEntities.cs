extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV6::IxteMex.Api.Editors;
using IEntity = IxteMexApiV6::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V6.Editors
{
	internal sealed partial class EditSessionWriter
	{
		/// <summary>
		/// What Submit hands back to the plug-in, after V7's: the entities the session created, by
		/// the number of the action that created each, and the revisions of the changed entities
		/// (the V6 contract's ISubmittedEntities declares no accessor of its own).
		/// </summary>
		[Serializable]
		[DataContract]
		private sealed class SubmittedEntities : ISubmittedEntities
		{
			[DataMember]
			private readonly IDictionary<int, IEntity> stubs;

			[DataMember]
			private readonly int sessionNumber;

			[DataMember]
			private readonly IDictionary<Guid, int> updatedEntityRevisions;

			internal SubmittedEntities(IDictionary<int, IEntity> stubs, int sessionNumber, IDictionary<Guid, int> updatedEntityRevisions)
			{
				this.stubs = stubs;
				this.sessionNumber = sessionNumber;
				this.updatedEntityRevisions = updatedEntityRevisions;
			}
		}
	}
}
