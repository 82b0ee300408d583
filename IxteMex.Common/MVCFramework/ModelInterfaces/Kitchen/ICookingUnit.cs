using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Объект, готовка которого происходит на текущий момент.
	/// </summary>
	public interface ICookingUnit
	{
		/// <summary>
		/// The cooking time still remaining.
		/// </summary>
		TimeSpan TimeLeft { get; }
		/// <summary>
		/// The cooking time that has already passed.
		/// </summary>
		TimeSpan ElapsedTime { get; }
	}
}
