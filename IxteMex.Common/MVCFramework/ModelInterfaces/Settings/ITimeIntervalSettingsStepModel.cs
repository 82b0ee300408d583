/*
 * Settings step that adds an editable Begin and End and a column width limit.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings
{
	public interface ITimeIntervalSettingsStepModel : ISettingsStepModelBase
	{
		DateTime Begin { get; set; }

		DateTime End { get; set; }

		double TimeColumnMaxWidth { get; }
	}
}
