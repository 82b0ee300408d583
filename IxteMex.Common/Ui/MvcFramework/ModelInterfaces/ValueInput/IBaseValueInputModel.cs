using System;
using IxteMex.Common.Ui.CustomControls.Numpad;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput
{
	/// <summary>
	/// Common text-input model driven by a numpad.
	/// </summary>
	public interface IBaseValueInputModel : INumpadStateProvider, IDisposable
	{
		string StringValue { get; }

		void Reset();

		event EventHandler ValueChanged;

		/// <summary>
		/// Raised before ValueChanged.
		/// </summary>
		event EventHandler PreviewValueChanged;
	}
}
