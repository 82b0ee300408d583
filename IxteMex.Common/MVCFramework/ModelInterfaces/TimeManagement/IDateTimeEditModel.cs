/*
 * Dialog model for picking a date, with MinDate and MaxDate bounds, previous and next day flags,
 * button captions, a Result value and a Validate call returning a ValidationResult.
 */
using System;
using IxteMex.Common.MessageBox;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	public interface IDateTimeEditModel
	{
		DateTime Date { get; set; }

		DateTime MinDate { get; }

		DateTime MaxDate { get; }

		bool CanNavigateToPreviousDay { get; }

		bool CanNavigateToNextDay { get; }

		string Title { get; set; }

		string AdditionalButtonCaption { get; }

		DateTime Result { get; }

		string OkButtonText { get; }

		string CancelButtonText { get; }

		ValidationResult Validate();
	}
}
