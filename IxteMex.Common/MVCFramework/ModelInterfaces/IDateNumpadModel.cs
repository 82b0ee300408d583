/*
 * Declares disposable date numpad dialog state: input model, title, button texts, a nullable
 * selected date and a numpad visibility switch.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IDateNumpadModel : IDisposable
	{
		IDateValueInputModel ValueInput { get; }
		string Title { get; }
		string OkButtonText { get; }
		string CancelButtonText { get; }
		DateTime? DateSelected { get; set; }
		bool ShowNumpad { get; set; }
	}
}
