using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Комбоблюдо
	/// </summary>
	public interface IComboEntry : IDishEntry
	{
		/// <summary>
		/// Идентификатор комбоблюда
		/// </summary>
		Guid Id { get; }
	}
}
