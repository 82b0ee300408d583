/*
 * Finds a local cash register whose OFD version is 1.2 or higher and checks commodity marks
 * through it. GetFfd12CashRegister picks that register, preferring the default one, and the
 * properties, GetFfd12CashRegisterId and CheckFfd12Mark all rely on it. Every call repeats the
 * search and its logging. CheckFfd12Mark builds a marking task, sends it to the register and turns
 * any failure into a FaultException<MainCashRegisterFaultDetails>.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;

namespace Brarovo.CashServer.Services
{
    sealed class MainCashRegisterService : ServiceBase, IMainCashRegisterService
    {
        public MainCashRegisterService(IServiceProvider serviceProvider)
            : base(serviceProvider)
        { }

        /// <summary>
        /// Each property searches again: IsFfd12CafeSessionOpen searches twice, and with no such
        /// register both it and IsFfd12CashRegisterPrintNds return false.
        /// </summary>
        public bool HasFfd12CashRegister => GetFfd12CashRegister() != null;
        public bool IsFfd12CafeSessionOpen => HasFfd12CashRegister && Services.CafeSessions.IsCafeSessionOpen(GetFfd12CashRegister());
        public bool IsFfd12CashRegisterPrintNds => GetFfd12CashRegister()?.PrintNds ?? false;

        /// <summary>
        /// Checks its preconditions in order: this station is the main cash, the user exists, and a
        /// version 1.2 register is present. The cheque sale is validated by Ffd12MarkingHelper only
        /// after the task is built and logged.
        /// </summary>
        public CheckFfd12MarkingResult CheckFfd12Mark(Guid userId, ChequeSale chequeSale)
        {
            try
            {
                Services.FrontEntities.TryGet<IBaseOrderEntity>(Guid.Empty);

                if (!Services.MainCash.IsMainCash)
                    throw new Exception("the function should't been fired because the current cash register is not the main one");

                var user = Services.ServerEntities.TryGet<IUser>(userId) ?? throw new Exception($"user with Id {userId} not found");
                var cashRegister = GetFfd12CashRegister() ?? throw new Exception("cash register version 1.2 or higher not found");
                var checkMarkingTask = new CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale);

                Log.Info($"Response of check mark: {Services.Serialization.ToXml(checkMarkingTask)}");

                Ffd12MarkingHelper.Validate(chequeSale);
                var result = Services.CashRegister.CheckFfd12Marking(cashRegister, checkMarkingTask, user)
                             ?? throw new NullReferenceException("result of CheckFfd12Marking is null");

                // A non-null result of another type is reported through the ErrorCheckMarkFormat
                // template, using its message or, if that is empty, the localized unknown-error
                // text.
                if (!(result is CheckFfd12MarkingResult checkMarkResult))
                {
                    throw new TypeAccessException(!result.Message.IsNullOrEmpty()
                                                      ? string.Format(
                                                          CommodityMarkLocalResources.ErrorCheckMarkFormat,
                                                          result.Message)
                                                      : string.Format(CommodityMarkLocalResources.ErrorCheckMarkFormat,
                                                                      CommodityMarkLocalResources.UnknownError));
                }

                Log.Info($"Result of check mark: {Services.Serialization.ToXml(checkMarkResult)}");
                return checkMarkResult;
            }
            catch (Exception ex)
            {
                // Every exception from the try block, including the precondition ones thrown
                // above, is logged and rethrown as a fault that carries the exception type name
                // and message.
                Log.Error($"Can't check mark: {ex.Message}", ex);
                throw new System.ServiceModel.FaultException<MainCashRegisterFaultDetails>(new MainCashRegisterFaultDetails
                {
                    ExceptionType = ex.GetType().ToString(),
                    FaultDetails = ex.Message
                },
                                                                                           new System.ServiceModel.FaultReason(ex.Message));
            }
        }

        public Guid GetFfd12CashRegisterId()
        {
            // Guid.Empty means no register with version 1.2 or higher was found.
            return GetFfd12CashRegister()?.Id ?? Guid.Empty; 
        }

        /// <summary>
        /// The default register wins when it qualifies; otherwise the first other qualifying
        /// register in CashRegisters order is returned, and null means none qualifies.
        /// </summary>
        private ICashRegister GetFfd12CashRegister()
        {
            var defaultCashRegister = Services.LocalDevices.DefaultCashRegister;
            if (defaultCashRegister is object && defaultCashRegister.IsOfdVersion12OrHigher)
            {
                Log.Info("Default cashRegister is set and version 1.2 or higher");
                return defaultCashRegister;
            }

            // The default register is skipped here because it already failed the check above.
            var otherCashRegister = Services.LocalDevices.CashRegisters.FirstOrDefault(cashRegister => cashRegister != defaultCashRegister && cashRegister.IsOfdVersion12OrHigher);
            if (otherCashRegister is object)
            {
                Log.Info("Other cashRegister is set and version 1.2 or higher");
                return otherCashRegister;
            }

            return null;
        }
    }
}
