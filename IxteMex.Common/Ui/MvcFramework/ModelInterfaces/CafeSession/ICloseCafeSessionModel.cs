/*
 * Defines a disposable model that pairs the session information with the close-session wizard.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface ICloseCafeSessionModel : IDisposable
	{
		ICafeSessionInfoModel CafeSessionInfoModel { get; }

        ICloseCafeSessionWizardModel CloseCafeSessionWizardModel { get; }
	}
}
