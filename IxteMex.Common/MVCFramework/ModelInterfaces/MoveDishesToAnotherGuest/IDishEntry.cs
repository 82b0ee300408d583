using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Блюдо
	/// </summary>
	public interface IDishEntry
	{
		/// <summary>
		/// Элементы
		/// </summary>
		IReadOnlyCollection<Guid> Items { get; }

		/// <summary>
		/// Идентификатор исходного гостя
		/// </summary>
		Guid SourceGuestId { get; }

		/// <summary>
		/// Идентификатор блюда
		/// </summary>
		Guid DishId { get; }
	}
}
