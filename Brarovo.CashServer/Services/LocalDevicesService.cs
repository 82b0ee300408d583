/*
 * Finds the devices that belong to the local agent and exposes them to the rest of the server:
 * points of sale with their cash registers, a scale, customer displays, printers and the local
 * terminal. It also runs X reports and session opening on those registers. Init subscribes to
 * group, section and agent-device changes. Each event that arrives while the group is valid calls
 * Update, which rebuilds every device property, raises DevicesUpdated on a pool thread and may
 * then lock the UI. Until the first such event, the lists are empty and the single-device
 * properties are null. Dispose ends the subscription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using log4net;

using Brarovo.CashServer.Agent;
using Brarovo.CashServer.Agent.CustomerDisplay;
using Brarovo.CashServer.Agent.Plugins;
using Brarovo.CashServer.Agent.Plugins.Messaging;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Core;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Core.Eventing;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Input.Processors;
using Brarovo.Input.Processors.Services.Pos;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using CustomerDisplayDevice = Brarovo.CashServer.Data.CustomerDisplayDevice;
using ServerState = Brarovo.CashServer.Services.Core.ServerState;
using XReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.XReportTask;
using CashRegister = Brarovo.CashServer.Data.CashRegister;
using RestaurantSection = Brarovo.CashServer.Data.RestaurantSection;
using CashServerEntities = Brarovo.CashServer.Data.Entities.CashServerEntities;

namespace Brarovo.CashServer.Services
{
    internal sealed class LocalDevicesService : ServiceBase, ILocalDevicesService, IInitable, IDisposable
    {
        private IConfigService configService;
        private IEntitiesManager entitiesManager;
        private IMainThreadDispatcher mainThreadDispatcher;
        /// <summary>
        /// Returned by CustomerDisplay whenever the helper has no processor, so callers can call
        /// the Show methods without a null check even when no display is set up.
        /// </summary>
        private readonly ICustomerDisplayProcessor nullDisplayProcessor;
        /// <summary>
        /// Read from config in Init and used to keep only device entities whose AgentId matches
        /// this agent.
        /// </summary>
        private Guid localAgentId;
        /// <summary>
        /// Set by Init and released by Dispose; the null-conditional call in Dispose covers a
        /// Dispose without a prior Init.
        /// </summary>
        private IDisposable subscription;

        public LocalDevicesService(IConfigService configService, IEntitiesManager entitiesManager,
            IMainThreadDispatcher mainThreadDispatcher, IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.mainThreadDispatcher = mainThreadDispatcher;
            nullDisplayProcessor = new NullDisplayProcessor();

            // These start as empty lists so Count and FirstOrDefault work before the first Update.
            // Scale, LocalTerminal and both defaults stay null until then.
            PointsOfSale = Array.Empty<IPointOfSale>();
            CashRegisters = Array.Empty<ICashRegister>();
        }

        public IScaleDevice Scale { get; private set; }
        public ITerminal LocalTerminal { get; private set; }
        public IReadOnlyList<IPointOfSale> PointsOfSale { get; private set; }
        public IReadOnlyList<ICashRegister> CashRegisters { get; private set; }
        public ICashRegister DefaultCashRegister { get; private set; }
        public IPointOfSale DefaultPointOfSale { get; private set; }

        public ICustomerDisplayProcessor CustomerDisplay
            => CustomerDisplayDeviceHelper.DisplayProcessor ?? nullDisplayProcessor;

        public IReadOnlyCollection<ISystemPosDevice> GetSystemPosDevices(LocalDeviceType deviceType)
            => SystemPosDevice.EnumerateDevices(deviceType);

        /// <summary>
        /// Nothing is loaded here; devices are only read when the first matching change event
        /// passes the filter below.
        /// </summary>
        public void Init()
        {
            localAgentId = configService.CashServerConfig.AgentId;

            // Agent-device changes are narrowed by the third argument to this agent's devices, and
            // they are merged with group config changes. The Where drops every event while the
            // group config is invalid, so Update never runs against an invalid group.
            subscription = Observable
                .Merge(
                    BatchServerEntityChanged.GetObservable<IGroup, IRestaurantSection, IAgentDevice>(
                        null,
                        null,
                        agentDevice => agentDevice.AgentId == localAgentId),
                    configService.Group.ChangesObservable)
                .Where(_ => configService.Group.IsValid)
                .Subscribe(_ => Update());
        }

        /// <summary>
        /// Raised after every Update on a thread-pool thread, so handlers cannot assume they run on
        /// the thread that raised the change.
        /// </summary>
        public event Action DevicesUpdated;

        public void Dispose() => subscription?.Dispose();

        /// <summary>
        /// An error while reading devices is logged and swallowed, so DevicesUpdated and CheckGroup
        /// still run. In that case, properties assigned before the failing step hold new values and
        /// later ones keep their previous values.
        /// </summary>
        private void Update()
        {
            try
            {
                TypicalLocalDevicesInitialization();
            }
            catch (Exception ex)
            {
                Log.Error("Exception in local devices initialization", ex);
            }

            // Nothing awaits this task, so handler exceptions are caught and logged inside it.
            // CheckGroup below may run before or while the handlers execute.
            Task.Run(() =>
            {
                try
                {
                    DevicesUpdated?.Invoke();
                }
                catch (Exception ex)
                {
                    Log.Error("Exception in DevicesUpdated handler", ex);
                }
            });

            CheckGroup();
        }

        /// <summary>
        /// Rebuilds the device properties in a fixed order: points of sale and registers, scale,
        /// customer display, local terminal, then printers. An exception at any step stops the
        /// steps after it.
        /// </summary>
        private void TypicalLocalDevicesInitialization()
        {
            Log.Debug("Start init local devices..");
            Stopwatch swInit = Stopwatch.StartNew();

            PointsOfSale = ServiceFactory.Instance.Config.Group.Current
                .FindPointsOfSale(cr => cr.IsLocal(), Log);

            Log.Info(
                $@"Terminal has {PointsOfSale.Count}: {PointsOfSale
                    .Select(x => $@"“{x.Name}” ({x.Id}) with “{x.CashRegister?.Name}” ({x.CashRegister?.Id})")
                    .Join(", ")}");

            // A point of sale flagged IsDefault wins, otherwise the first one in the list. For
            // example, [A, B flagged] gives B and [A, B] gives A. With no local point of sale this
            // is null, which makes IsWaiterStation true while the group is valid.
            DefaultPointOfSale = PointsOfSale.FirstOrDefault(x => x.IsDefault) ?? PointsOfSale.FirstOrDefault();

            // This has one entry per point of sale, in the same order. None is null, as only
            // points of sale whose cash register is local were kept.
            CashRegisters = PointsOfSale.Select(pos => pos.CashRegister).ToList();
            DefaultCashRegister = DefaultPointOfSale?.CashRegister;

            // This branch only logs warnings: one when more than one register is present, and one
            // for each register that is not virtual. Device setup goes on unchanged.
            if (Services.CashServer.ServerState == ServerState.Started && Services.License.IsModulePresent(21058901))
            {
                if (CashRegisters.Count > 1)
                {
                    Log.Warn(
                        $"{CashRegisters.Count} cash registers are set up with order numeration in FiscalChequeNumber.");
                }

                foreach (var cashRegister in CashRegisters)
                {
                    if (!cashRegister.IsVirtual())
                    {
                        Log.Warn(
                            $"Cash register {cashRegister.Name} is non virtual, cannot work with order numeration in FiscalChequeNumbers.");
                    }
                }
            }

            // Only the first scale of this agent is used; any others are ignored.
            Scale = entitiesManager.ServerEntities.GetAllNotDeleted<IScaleDevice>(device => device.AgentId == localAgentId)
                .FirstOrDefault();

            Log.DebugFormat("Scale: {0}", Scale == null ? "not found" : Scale.ToString());

            // The internal display is the first local register with UseCustomerDisplay set, and
            // the external one is the first local CustomerDisplayDevice. Either may be null. Both
            // are handed to the helper, whose processor CustomerDisplay then returns.
            var internalCustomerDisplayCashRegister =
                entitiesManager.ServerEntities.GetAllNotDeleted<ICashRegister>(device => device.AgentId == localAgentId)
                    .FirstOrDefault(cashRegister => cashRegister.UseCustomerDisplay);

            var customerDisplay = entitiesManager.ServerEntities
                .GetAllNotDeleted<CustomerDisplayDevice>(device => device.AgentId == localAgentId)
                .FirstOrDefault();

            CustomerDisplayDeviceHelper.InitDisplayProcessor(
                customerDisplay,
                internalCustomerDisplayCashRegister);

            Log.DebugFormat(
                "Internal customer display: {0}",
                internalCustomerDisplayCashRegister != null
                    ? $"found for cashRegister: {internalCustomerDisplayCashRegister}"
                    : "not found");

            Log.DebugFormat(
                "External Customer display: {0}",
                customerDisplay != null ? customerDisplay.ToString() : "not found");

            // Single throws when there are no local terminals or more than one. The exception
            // reaches Update's catch, and the printer list is then not rebuilt for this pass.
            LocalTerminal = entitiesManager.ServerEntities.GetAllNotDeleted<ITerminal>(t => t.IsLocal())
                .Single();
            Log.DebugFormat("Local terminal id: {0}, name: {1}", LocalTerminal.Id, LocalTerminal.FriendlyName);

            // Only printers of this agent whose driver is a PrinterDriver are kept.
            var printerDevices = entitiesManager.ServerEntities.GetAllNotDeleted<Printer>(device =>
                    device.AgentId == localAgentId)
                .Where(device => device.Driver is PrinterDriver);

            // Cash registers of this agent that print through a PrinterDriver are kept. The
            // exact-type comparison removes only drivers whose runtime type is CashServerDriverSub
            // itself; subclasses of it stay in the list.
            var chequePrinterDevices = entitiesManager.ServerEntities.GetAllNotDeleted<CashRegister>(device =>
                    device.AgentId == localAgentId)
                .Where(device => device.Driver.GetType() != typeof(CashServerEntities.CashServerDriverSub)
                    && device.Driver is PrinterDriver);

            // Both sets are merged into one list, so a single loop prepares every printing device
            // and a single map is handed to PrintManager.
            var printList = printerDevices.Cast<PrintingAgentDevice>()
                .Concat(chequePrinterDevices)
                .ToList();

            // The filters above guarantee a PrinterDriver, so the cast holds. Each driver receives
            // its device settings and the register's character count before the list is published.
            foreach (var device in printList)
            {
                Log.DebugFormat("Printing device: {0}", device);
                ((PrinterDriver)device.Driver).InitPrintParams(device.Settings,
                    AgentDeviceHelper.GetCashRegisterCharCount(device));
            }

            // The devices are keyed by Id, so a duplicate Id makes ToDictionary throw before
            // PrintManager is called.
            PrintManager.SetNewPrintingDeviceList(printList.ToDictionary(d => d.Id, d => d));

            swInit.Stop();

            Log.DebugFormat(
                "Local devices inited at {0} ms",
                swInit.ElapsedMilliseconds);
        }

        /// <summary>
        /// Locks the UI on the main thread when the server is started and setup status is not
        /// Normal. Nothing here unlocks it, and nothing happens in any other case.
        /// </summary>
        private void CheckGroup()
        {
            if (Services.CashServer.ServerState == ServerState.Started &&
                Services.Diagnostics.GetSetupStatus() != CashServerSetupStatus.Normal)
            {
                mainThreadDispatcher.Execute(() =>
                {
                    IxteMex.Common.Ui.MvcFramework.Events.OnLockUI(null);
                });
            }
        }

        /// <summary>
        /// True only when the group is valid and no local point of sale was found.
        /// </summary>
        public bool IsWaiterStation => Services.Config.Group.IsValid && DefaultPointOfSale == null;

        /// <summary>
        /// All four conditions must hold, and &amp;&amp; stops at the first false one, so the
        /// licence check is made first.
        /// </summary>
        public bool FiscalizeOnMainTerminalInstead
            => Services.License.IsModulePresent(95095201)
                && IsWaiterStation
                && Services.Config.Group.Current.MainTerminal != LocalTerminal
                && Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE;

        public IRestaurantSection GetSectionForLocalTerminal()
            => GetSectionsForLocalTerminalImpl().FirstOrDefault();

        public ICollection<IRestaurantSection> GetSectionsForLocalTerminal()
            => GetSectionsForLocalTerminalImpl().ToList();

        /// <summary>
        /// LocalTerminal.Id is read when this method is called, before the query runs; it therefore
        /// needs a completed Update. The sections are filtered lazily, keeping those whose
        /// Terminals contain that Id.
        /// </summary>
        private IEnumerable<IRestaurantSection> GetSectionsForLocalTerminalImpl()
        {
            var localTerminalId = LocalTerminal.Id;

            return entitiesManager.ServerEntities.GetAllNotDeleted<RestaurantSection>()
                .Where(rs => rs.Terminals.Any(t => t.Id == localTerminalId));
        }

        /// <summary>
        /// Rejects a null scale before it reaches the helper.
        /// </summary>
        public decimal MeasureWeight(IScaleDevice scale)
        {
            if (scale == null)
            {
                throw new ArgumentNullException(nameof(scale));
            }

            return ScaleHelper.MeasureWeight(scale);
        }

        /// <summary>
        /// Runs the Before, Do and After steps in order. A BrarovoException from any step becomes
        /// an error result, and other exceptions propagate.
        /// </summary>
        public AgentPostResult PrintXReport(ICashRegister cashRegister, XElement xReportMarkup,
            IUser authUser, Action<string> changeProgressBarMessage)
        {
            try
            {
                // The cashier is resolved from the register's cafe session, then from the
                // register, then from the signed-in user.
                var cafeSession = Services.CafeSessions[cashRegister];
                var chequeCashier = TryGetChequeCashier(cafeSession, cashRegister, authUser);

                ChequePrinterDriverHelper.BeforeDoXReport(cashRegister, chequeCashier, changeProgressBarMessage);

                // The task is built with the register id and the resolved cashier after the Before
                // step has run, and the result of the Do step is passed to the After step.
                var task = new XReportTask(cashRegister.Id, chequeCashier);
                var result = ChequePrinterDriverHelper.DoXReport(cashRegister, task, xReportMarkup, chequeCashier,
                    changeProgressBarMessage);

                ChequePrinterDriverHelper.AfterDoXReport(cashRegister, result, changeProgressBarMessage);
                return result;
            }
            catch (BrarovoException ex)
            {
                return AgentErrorResult.Create(ex.Message);
            }
        }

        /// <summary>
        /// Checks three sources in order of precedence: the cafe session's cashier, then the
        /// register's cashier, then authUser. A null session or register skips its step. The result
        /// is null only if all three yield nothing.
        /// </summary>
        public IUser TryGetChequeCashier(ICafeSession cafeSession, ICashRegister cashRegister, IUser authUser)
        {
            var chequeCashier = cafeSession != null ? Services.CashRegister.TryGetCashier(cafeSession) : null;
            if (chequeCashier == null)
            {
                chequeCashier = cashRegister != null ? Services.CashRegister.TryGetCashier(cashRegister) : null;
            }

            if (chequeCashier == null)
            {
                chequeCashier = authUser;
            }

            return chequeCashier;
        }

        /// <summary>
        /// A register with a null driver gets a localized error result before any helper call.
        /// Otherwise this follows the same Before, Do and After sequence as PrintXReport, and a
        /// BrarovoException becomes an error result.
        /// </summary>
        public AgentPostResult OpenSession(ICashRegister cashRegister, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (cashRegister.IsNullDriver)
            {
                return AgentErrorResult.Create(
                    string.Format(CommonLocalResources.ScaleErrorFormat,
                        CommonLocalResources.NullDriverDeviceNeedSetupTitle,
                        CommonLocalResources.NullDriverDeviceNeedSetupMessage));
            }

            try
            {
                var cafeSession = Services.CafeSessions[cashRegister];
                var chequeCashier = TryGetChequeCashier(cafeSession, cashRegister, cashier);

                ChequePrinterDriverHelper.BeforeOpenSession(cashRegister, chequeCashier, changeProgressBarMessage);

                var task = new OpenSessionTask(cashRegister.Id, chequeCashier)
                {
                    OperationKind = 10
                };

                var result = ChequePrinterDriverHelper.DoOpenSession(cashRegister, task, chequeCashier,
                    changeProgressBarMessage);

                ChequePrinterDriverHelper.AfterOpenSession(cashRegister, result, changeProgressBarMessage);
                return result;
            }
            catch (BrarovoException ex)
            {
                return AgentErrorResult.Create(ex.Message);
            }
        }

        /// <summary>
        /// Prefers the default register when it has IsOfdVersion12OrHigher. Otherwise it takes the
        /// first other local register with the flag, or null if there is none. For example, a
        /// default D without the flag and registers [D, E flagged] give E.
        /// </summary>
        public ICashRegister GetCashRegisterFfd12ForLocalTerminal()
        {
            var cr = DefaultCashRegister;
            if ((cr is null) || (!cr.IsOfdVersion12OrHigher))
            {
                return CashRegisters.FirstOrDefault(cashRegister
                    => !ReferenceEquals(cashRegister, DefaultCashRegister) && cashRegister.IsOfdVersion12OrHigher);
            }
            else
            {
                return DefaultCashRegister;
            }
        }

        /// <summary>
        /// Every member is empty, so calls made when no display exists have no effect.
        /// </summary>
        private sealed class NullDisplayProcessor : ICustomerDisplayProcessor
        {
            public void ShowOrderItem(
                string dishName,
                decimal itemAmount,
                decimal totalOrderSum)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowOrderItemDelete(
                string dishName,
                decimal itemAmount,
                decimal totalOrderSum)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowTotalSum(decimal totalOrderSum)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowPayInSum(decimal totalOrderSum, decimal payInSum)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowChangeSum(
                decimal totalOrderSum,
                decimal changeSum)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowDiscount(decimal totalOrderSum, decimal percent)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowIncrease(decimal totalOrderSum, decimal percent)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowDiscountAndIncrease(
                decimal totalOrderSum,
                decimal discountPercent,
                decimal increasePercent)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowOrderStorno(decimal totalOrderSum)
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ClearText()
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ClearTextDelayed()
            {
                /* Do nothing. The null class for the null platform */
            }

            public void ShowLoginViewText()
            {
                /* Do nothing. The null class for the null platform */
            }
        }
    }
}
