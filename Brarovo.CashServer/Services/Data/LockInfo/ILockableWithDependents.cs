/*
 * Exposes a sequence of related ILockable objects through GetDependents.
 */
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
	public interface ILockableWithDependents
	{
		IEnumerable<ILockable> GetDependents();
	}
}
