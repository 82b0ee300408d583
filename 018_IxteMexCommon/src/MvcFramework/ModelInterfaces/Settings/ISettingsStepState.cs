/*
 * Pairs a settings step's View with its model, plus enter and leave hooks.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings
{
	public interface ISettingsStepState : IDisposable
	{
		View View { get; }

		ISettingsStepModelBase Model { get; }

		void OnEnterStep();

		void OnLeaveStep();
	}
}
