/*
 * Pairs the session being closed (ICafeSessionInfoModel) with the wizard that steps through
 * closing it, so views reach both from one object.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework.Common;
using Brarovo.Remoting;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface ICloseCafeSessionModel
    {
        ICafeSessionInfoModel CafeSessionInfoModel { get; }
        ICloseCafeSessionWizardModel CloseCafeSessionWizardModel { get; }
    }
}
