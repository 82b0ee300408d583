using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
	/// <summary>
	///  Данный интерфейс используется для проверки блокировки.
	/// </summary>
	public interface ILockedObjectsToken
	{
		/// <summary>
		/// Осуществляет проверку того, что объекты в списке заблокированы.
		/// </summary>
		/// <param name="lockables"> Проверяемые объекты. </param>
		/// <returns><c>true</c>, если все объекты из списка заблокированы.</returns>
		bool CheckLock(IReadOnlyCollection<ILockable> lockables);

		/// <summary>
		/// Осуществляет проверку действительности блокировки.
		/// </summary>
		bool IsValid { get; }
	}
}
