using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Базовый класс для событий кафе, используется на клиенте
	/// </summary>
	public abstract class BrarovoEvent : CachedEntity
	{
		/// <summary>
		/// Конструктор с новым идентификатором
		/// </summary>
		protected BrarovoEvent() : this(Guid.NewGuid())
		{
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		protected BrarovoEvent(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Записать внутренние поля сущности в другую сущность (используются персистентные поля, как вариант - клонирование)
		/// </summary>
		/// <param name="destination"></param>
		protected virtual void WriteFields(Brarovo.Data.BrarovoEvent destination)
		{
			// The revision is reset to 0 on the copy, so only the identity carries over and the
			// destination starts with a fresh revision.
			destination.Id = Id;
			destination.Revision = 0;
		}
	}
}
