/*
 * Disposable model with a single read-only flag, ShowRmsUpgradeTimeoutWarning, for a view to read.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FrontStatus
{
    using System;

    public interface IUpgradeLockModel : IDisposable
    {
        bool ShowRmsUpgradeTimeoutWarning { get; }
    }
}
