using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.LockInfo;
using AgentPostResult = Brarovo.Data.AgentPostResult;
using ChequeTask = Brarovo.Data.ChequeTask;

namespace IxteMex.Api.Devices.ChequeTaskProcessor
{
    using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;

    /// <summary>
    /// A plug-in's cheque task processor as the devices service runs it: hooks before and after
    /// each fiscal operation. Primary processors run first where the order matters (pay in/out).
    /// </summary>
    internal interface IChequeTaskProcessorWrapper
    {
        string PluginName { get; }

        bool IsPrimary { get; }

        void BeforeDoCheckAction(ChequeTask chequeTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage);

        void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, ICashRegister device, ILockedObjectsToken token, Action<string> changeProgressBarMessage);

        void BeforeXReport(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage);

        void AfterXReport(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage);

        void BeforeOpenSession(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage);

        void AfterOpenSession(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage);

        void BeforeZReport(ICashRegister device, decimal cashRest, IUser authUser, Action<string> changeProgressBarMessage);

        void AfterZReport(ICashRegister device, AgentPostResult result, IUser authUser, Action<string> changeProgressBarMessage);

        void BeforePayIn(ICashRegister device, decimal sumToPayIn, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage);

        void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage);

        /// <summary>
        /// The processor may change <paramref name="sumToPayOut"/>; the next processor gets the changed sum.
        /// </summary>
        void BeforePayOut(ICashRegister device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage);

        void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage);

        void BeforeDoFfd11CorrectionAction(Ffd11CorrectionTask correctionTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage);

        void AfterDoFfd11CorrectionAction(Ffd11CorrectionTask correctionTask, AgentPostResult result, ICashRegister device, ILockedObjectsToken token, Action<string> changeProgressBarMessage);
    }
}
