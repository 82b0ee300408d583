using System;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace IxteMex.Controllers.Interfaces
{
	/// <summary>
	/// Contract for opening a cafe session; it also exposes the base session controller members and
	/// must be disposed.
	/// </summary>
	public interface IOpenCafeSessionController : ICafeSessionController, IDisposable
	{
		/// <summary>
		/// Попытаться открыть смену.
		/// </summary>
		/// <param name="lockedObjectsToken">Токен разблокировщика. Если null - поиск токена по данным текущего пользователя.</param>
		/// <returns>true - если была начата смена, иначе false</returns>
		bool OpenCafeSession(ILockedObjectsToken lockedObjectsToken);

		/// <summary>
		/// Opens the session on the fiscal register and returns whether it opened.
		/// </summary>
		bool OpenFiscalRegisterSession();

		/// <summary>
		/// Navigates after a session opens; the token identifies the employee who unlocked the
		/// operation.
		/// </summary>
		void NavigateAfterSessionOpen(ILockedObjectsToken lockedObjectsToken);
	}
}
