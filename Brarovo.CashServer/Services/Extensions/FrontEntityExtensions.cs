using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class FrontEntityExtensions
	{
		/// <summary>
		/// Метод сохраняет переданную сущность
		/// </summary>
		/// <param name="entity">Сохраняемая сущность</param>
		/// <exception cref="LockedObjectsException">LockedObjectsException</exception>
		public static void Save(this IFrontEntity entity)
		{
			// Saves with the empty token and raises the change event.
			entity.Save(LockedObjectsTokenExtensions.Empty);
		}

		/// <summary>
		/// Метод сохраняет переданную сущность
		/// </summary>
		/// <param name="entity">Сохраняемая сущность</param>
		/// <param name="token">Токен</param>
		/// <exception cref="ArgumentNullException">parameter is null</exception>
		/// <exception cref="LockedObjectsException">LockedObjectsException</exception>
		public static void Save(this IFrontEntity entity, ILockedObjectsToken token)
		{
			// Always raises the change event; use the three-argument overload to suppress it.
			entity.Save(true, token);
		}

		/// <summary>
		/// Метод сохраняет переданную сущность
		/// </summary>
		/// <param name="entity">Сохраняемая сущность</param>
		/// <param name="raiseEvent">Нужно ли отправлять событие изменения</param>
		/// <param name="token">Токен</param>
		/// <exception cref="ArgumentNullException">parameter is null</exception>
		/// <exception cref="LockedObjectsException">Объект заблокирован другим сервисом</exception>
		public static void Save(this IFrontEntity entity, bool raiseEvent, ILockedObjectsToken token)
		{
			// Goes through the shared front entities manager. Null checks are left to that call,
			// so a null entity is not rejected here.
			ServiceFactory.Instance.FrontEntities.Save(
				raiseEvent, token, new[] { entity });
		}
	}
}
