/*
 * Wraps an ILockHolder together with the locking user and the terminal name.
 */
namespace Brarovo.CashServer.Services.Data.LockInfo
{
	public interface IDetailedLockHolder
	{
		ILockHolder LockHolder { get; }
		IUser LockedUser { get; }
		string LockedTerminalName { get; }
	}
}
