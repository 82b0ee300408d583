/*
 * Declares a disposable model exposing one flag that shows an upgrade timeout warning.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.FrontStatus
{
	public interface IUpgradeLockModel: IDisposable
	{
		bool ShowRmsUpgradeTimeoutWarning { get; }
	}
}
