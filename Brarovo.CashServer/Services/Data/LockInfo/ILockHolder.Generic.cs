using System;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
	/// <summary>
	/// Оболочка для результата захвата блокировки.
	/// </summary>
	public interface ILockHolder<out T> : ILockHolder, IDisposable where T : class
	{
		/// <summary>
		/// Объект, для которого запрашивалась блокировка
		/// </summary>
		T Target { get; }
	}
}
