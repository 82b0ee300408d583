/*
 * Defines the editor for a time-pay service's time limit. It holds a nullable length, a time
 * input, and an Ok flag with whether Ok can be pressed.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface ITimePayServiceTimeLimitEditModel : IDisposable
	{
		bool Ok { get; set; }

		TimeSpan? Length { get; set; }

		IOrderItemTimePayServiceModel TimePayService { get; }

		ITimeSpanValueInputModel InputValue { get; }

		bool CanPressOk { get; }
	}
}
