/*
 * Model for a cash pay-in or pay-out: title and session, operation type, settable auth and name,
 * counteragent with approval flag, exact sum, money numpad, comment and processing flags.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPayInOutModel : IDisposable
    {
        string Title { get; }
        IAuthData Auth { get; set; }
        ICafeSession Session { get; }

        IPayInOutType PayInOutType { get; }
        string Name { get; set; }
        bool RequireComment { get; }

        string DoActionText { get; }
        string OperationProcessText { get; }
        IUser Counteragent { get; }
        bool NeedCounteragentApprove { get; }
        decimal ExactSum { get; }

        string InfoText { get; }

        IMoneyValueInputModel MoneyNumpadState { get; }

        string Comment { get; set; }

        /// <summary>
        /// Two settable flags: one for a pay-in or pay-out in progress, and one for a sum taken
        /// from the processor.
        /// </summary>
        bool PayInOrOutProcessing { get; set; }

        bool SetSumFromProcessor { get; set; }
    }
}
