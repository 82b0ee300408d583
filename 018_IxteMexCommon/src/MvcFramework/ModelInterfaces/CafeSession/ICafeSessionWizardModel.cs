/*
 * State shared by the open and close session wizards: the current step from CafeSessionWizardStep,
 * a separate step number, whether Finish is allowed, the session settings and an attached
 * operational-day wizard.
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
    public interface ICafeSessionWizardModel
    {
        IOperationalDayWizardModel OperationalDayWizardModel { get; set; }

        ICafeSessionSettings CafeSessionSettings { get; }

        int StepNumber { get; set; }

        CafeSessionWizardStep CurrentStep { get; set; }

        bool CanGoFinish { get; set;}
    }
}
