using System;
using IxteMex.Common.CustomControls.Numpad;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput
{
	/// <summary>
	/// Предоставляет модель представления с вводом даты.
	/// </summary>
	public interface IDateValueInputModel : IBaseValueInputModel, INumpadStateProvider, IDisposable
	{
		/// <summary>
		/// Value used when the input is reset.
		/// </summary>
		DateTime DefaultValue { get; set; }

		DateTime DateValue { get; }

		bool IsValid { get; }

		/// <summary>
		/// Position of the symbol being edited.
		/// </summary>
		int EditedSymbol { get; }
	}
}
