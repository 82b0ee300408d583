/*
 * State of the open-session wizard on top of the shared wizard model: the cash register and its
 * virtual flag, a pay-in numpad, the user authorizing the report, X report markup and the step
 * title.
 */
using System;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IOpenCafeSessionWizardModel : ICafeSessionWizardModel, IDisposable
    {
        IMoneyValueInputModel PayInNumpadState { get; }

        IUser AuthReportUser { get; set; }

        ICashRegister CashRegister { get; }

        Boolean IsCashRegisterVirtual { get; }

        String StepTitle { get; }

        XElement XReportMarkup { get; set; }

        Boolean GoBackOnFinish { get; set; }
    }
}
