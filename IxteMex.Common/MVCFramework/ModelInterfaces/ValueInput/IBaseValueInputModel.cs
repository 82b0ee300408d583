/*
 * Common input contract: exposes the entered StringValue, a Reset method, and the ValueChanged and
 * PreviewValueChanged events.
 */
using System;
using IxteMex.Common.CustomControls.Numpad;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput
{
	public interface IBaseValueInputModel : INumpadStateProvider, IDisposable
	{
		string StringValue { get; }

		void Reset();

		event EventHandler ValueChanged;

		event EventHandler PreviewValueChanged;
	}
}
