/*
 * Dialog model for editing a TimeSpan with settable TimeMin and TimeMax limits, a reset option and
 * Validate.
 */
using System;
using IxteMex.Common.MessageBox;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	public interface ITimeSpanEditModel
	{
		string Title { get; }

		TimeSpan Time { get; set; }

		TimeSpan TimeMin { get; set; }

		TimeSpan TimeMax { get; set; }

		bool ResetOption { get; }

		ValidationResult Validate();
	}
}
