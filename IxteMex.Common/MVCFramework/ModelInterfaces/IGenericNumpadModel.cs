/*
 * Declares disposable numpad dialog state: optional integer bounds, validation title and
 * templates, button texts, a number input model, a nullable selected amount and a numpad
 * visibility switch.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IGenericNumpadModel : IDisposable
	{
		int? MinValue { get; }
		int? MaxValue { get; }
		string MinValueValidationContentTemplate { get; }
		string MaxValueValidationContentTemplate { get; }
		string ValidationTitle { get; }
		string OkButtonText { get; }
		string CancelButtonText { get; }
		INumberValueInputModel NumberValueInput { get; }
		int? AmountSelected { get; set; }
		bool ShowNumpad { get; set; }
	}
}
