using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
	/// <summary>
	/// Данный интерфейс должны реализовывать сущности, которые могут быть заблокированы.
	/// </summary>
	public interface ILockable : IEntity, IWithId<Guid>
	{
		/// <summary>
		/// Представляет объект в виде <see cref="ISynchronizedFrontEntity"/>.
		/// </summary>
		/// <returns>Объект в виде <see cref="ISynchronizedFrontEntity"/>.</returns>
		ISynchronizedFrontEntity AsSynchronizedLockable();

		/// <summary>
		/// Представляет объект в виде дружественно заблокированного объекта.
		/// </summary>
		/// <returns>Дружественно заблокированный объект.</returns>
		IFriendlyLockable AsFriendlyLockable();
	}
}
