/*
 * Holds an ordered list of step states and the current one, with navigation flags next to the two
 * move methods.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings
{
	public interface ISettingsWizardModel
	{
		string Title { get; set; }

		List<ISettingsStepState> Steps { get; }

		ISettingsStepState CurrentStep { get; set; }

		bool CanGoNext { get; }

		bool CanGoPrevious { get; }

		bool IsReady { get; }

		bool CanCancelSettings { get; }

		void MoveToNextStep();

		void MoveToPreviousStep();
	}
}
