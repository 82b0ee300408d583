/*
 * Inspection and reset methods for lock state, grouped by terminal. There are two reset variants,
 * one of which also rolls back entities, and each takes a terminal id and the entity ids to reset.
 * TryGetEntityDescription takes a log4net ILog from the caller.
 */
using System;
using System.Collections.Generic;
using log4net;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	public interface ILockServiceDebugInfoProvider
	{
		Guid[][] GetCurrentLockGroups();

		IDictionary<Guid, int> GetCurrentLocksCounts();

		IDictionary<Guid, Guid[]> GetLocksByTerminals();

		Guid[] GetLocksByTerminal(ITerminal terminal);

		void ResetLocksAndRollbackEntities(Guid terminalId, IReadOnlyCollection<Guid> lockedEntityIds);

		void ResetLocks(Guid terminalId, IReadOnlyCollection<Guid> lockedEntityIds);

		HashSet<Guid> GetCurrentTerminalLocks();

		string TryGetEntityDescription(IFrontEntity entity, ILog log);
	}
}
