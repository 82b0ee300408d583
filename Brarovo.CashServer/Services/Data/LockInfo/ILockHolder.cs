using System;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
	/// <summary>
	/// Оболочка для результата захвата блокировки.
	/// </summary>
	public interface ILockHolder : IDisposable
	{
		/// <summary>
		/// Успешность получения блокировки.
		/// </summary>
		bool IsSuccessLock { get; }

		/// <summary>
		/// Захваченные блокировки.
		/// </summary>
		ILockedObjectsToken LockedObjects { get; }
	}
}
