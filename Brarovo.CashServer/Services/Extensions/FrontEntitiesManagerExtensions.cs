using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class FrontEntitiesManagerExtensions
	{
		/// <param name="entities">Список сохраняемых сущностей</param>
		/// <param name="token">Токен</param>
		/// <exception cref="ArgumentNullException">parameter is null</exception>
		/// <exception cref="LockedObjectsException">LockedObjectsException when trying to save entity with invalid token</exception>
		public static void Save(
			this IFrontEntitiesManager entitiesManager,
			IEnumerable<IFrontEntity> entities,
			ILockedObjectsToken token = null)
		{
			if (entitiesManager == null)
			{
				throw new ArgumentNullException(nameof(entitiesManager));
			}

			if (entities == null)
			{
				throw new ArgumentNullException(nameof(entities));
			}

			// A null token is replaced with the empty token, and the change event is always
			// raised. The sequence is materialized once, so a lazy query runs only once.
			entitiesManager.Save(raiseEvent: true, token ?? LockedObjectsTokenExtensions.Empty, entities.ToList());
		}

		/// <summary>
		/// Удаление сущности
		/// </summary>
		/// <typeparam name="T">Тип сущности</typeparam>
		/// <param name="entities">Список удаляемых сущностей</param>
		/// <exception cref="ArgumentNullException">parameter is null</exception>
		/// <exception cref="LockedObjectsException">LockedObjectsException when trying to delete entity with invalid token</exception>
		/// <exception cref="EntityNotFoundException">Entity not found, deletion failed</exception>
		public static void Delete<T>(this IFrontEntitiesManager entitiesManager, IReadOnlyCollection<T> entities)
			where T: IFrontEntity
		{
			if (entitiesManager == null)
			{
				throw new ArgumentNullException(nameof(entitiesManager));
			}

			if (entities == null)
			{
				throw new ArgumentNullException(nameof(entities));
			}

			// Deletes with the empty token, so entities locked under a real token fail with
			// LockedObjectsException.
			entitiesManager.Delete(entities, LockedObjectsTokenExtensions.Empty);
		}

		/// <summary>
		/// Удаление сущности
		/// </summary>
		/// <param name="entity">Удаляемая сущность</param>
		/// <exception cref="ArgumentNullException">parameter is null</exception>
		/// <exception cref="LockedObjectsException">LockedObjectsException when trying to delete entity with invalid token</exception>
		/// <exception cref="EntityNotFoundException">Entity not found, deletion failed</exception>
		public static void Delete(this IFrontEntitiesManager entitiesManager, IFrontEntity entity)
		{
			if (entitiesManager == null)
			{
				throw new ArgumentNullException(nameof(entitiesManager));
			}

			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}

			// Uses the empty token; objects locked by someone else cannot be deleted through this
			// overload.
			entitiesManager.Delete(entity, LockedObjectsTokenExtensions.Empty);
		}

		/// <summary>
		/// Удаление сущности
		/// </summary>
		/// <param name="entity">Удаляемая сущность</param>
		/// <param name="token">Токен</param>
		/// <exception cref="ArgumentNullException">parameter is null</exception>
		/// <exception cref="LockedObjectsException">LockedObjectsException when trying to delete entity with invalid token</exception>
		/// <exception cref="EntityNotFoundException">Entity not found, deletion failed</exception>
		public static void Delete(
			this IFrontEntitiesManager entitiesManager,
			IFrontEntity entity,
			ILockedObjectsToken token)
		{
			if (entitiesManager == null)
			{
				throw new ArgumentNullException(nameof(entitiesManager));
			}
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}
			// Unlike Save, this overload does not replace a null token with the empty one; it
			// throws instead.
			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}

			// Wraps the single entity so the collection overload of the manager does the work.
			entitiesManager.Delete(new[] { entity }, token);
		}
	}
}
