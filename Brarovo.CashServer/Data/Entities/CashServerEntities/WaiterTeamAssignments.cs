/*
 * Server-side map of waiters to teams for one department, filled only from the data side by
 * ConvertFrom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	[ServerRootEntity]
	public sealed class WaiterTeamAssignments : ServerEntity, IRmsAssignable<Brarovo.Data.WaiterTeamAssignments>, IWaiterTeamAssignments
	{
		public void ConvertFrom(Brarovo.Data.WaiterTeamAssignments source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			// Only the department's Id is kept, so a null Department fails here.
			DepartmentId = source.Department.Id;
			// Both users and teams are resolved through the context. If two users resolve to keys
			// that compare equal, ToDictionary throws ArgumentException.
			Assignments = source.Assignments.ToDictionary(
				x => (IUser)cache.GetServerEntityFor<User, Brarovo.Data.User>(x.Key), 
				x => (IWaiterTeam)cache.GetServerEntityFor<WaiterTeam, Brarovo.Data.WaiterTeam>(x.Value)
			);
		}

		public Guid DepartmentId { get; private set; }

		public IDictionary<IUser, IWaiterTeam> Assignments { get; private set; }
	}
}
