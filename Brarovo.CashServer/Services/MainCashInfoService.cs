/*
 * Answers remote calls about the main cash server: it checks the agent identity, reports loaded
 * plugins and the current routine, and hands out order, additional-order and reserve numbers kept
 * in the server info. Each counter method changes and saves ServerInfo while holding
 * cashServerInfoGate, so concurrent calls to this instance get distinct numbers. Order and
 * additional numbers skip values already used by stored orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Brarovo.CashServer.Agent;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Data.Plugins.Printing;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.MainCash;
using IxteMex.Api.Data.CashSessions;
using Brarovo.Framework.Data.Aspects.Dependencies;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services {
    internal sealed class MainCashInfoService : ServiceBase, IMainCashInfoService, IHostedRemoteService,
        IpcServiceFramework.Interfaces.IIpcService {
        private Brarovo.CashServer.Services.Core.ICashServer cashServer;
        private IConfigService configService;

        private IEntitiesManager entitiesManager;
        private Brarovo.CashServer.Services.Licensing.ILicensingService licensingService;

        /// <summary>
        /// Guards the read, change and save of the ServerInfo counters in the four counter methods.
        /// </summary>
        private readonly object cashServerInfoGate;
        private readonly object frontGroupSettingsGate;

        public MainCashInfoService(Brarovo.CashServer.Services.Core.ICashServer cashServer,
            IConfigService configService, IEntitiesManager entitiesManager,
            Brarovo.CashServer.Services.Licensing.ILicensingService licensingService, IServiceProvider serviceProvider) :
            base(serviceProvider) {
            this.cashServer = cashServer;
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.licensingService = licensingService;
            cashServerInfoGate = new object();
            frontGroupSettingsGate = new object();
        }

        /// <summary>
        /// Returns normally when the ids match; otherwise it throws a FaultException that carries
        /// both ids.
        /// </summary>
        public void Ping(Guid expectedAgentId) {
            Guid actualAgentId = configService.CashServerConfig.AgentId;
            if (expectedAgentId != actualAgentId) {
                throw new FaultException(String.Format("Wrong agent. Expected: {0}, actual: {1}.", expectedAgentId,
                    actualAgentId));
            }
        }

        public List<string> GetMainCashPluginSet() {
            // Callers get a FaultException until the server reports that plugins are loaded.
            if (!cashServer.ServerInfo.IsPluginsLoaded) {
                throw new FaultException("Plugins are not loaded yet.");
            }

            return cashServer.ServerInfo.LoadedPlugins;
        }

        public string GetMainCashRoutine() {
            return (configService.ActualRoutine?.ToString());
        }

        public int GetNextOrderNumber() {
            lock (cashServerInfoGate) {
                // Takes the next number after the current one that no order's Number uses. For
                // example, current 5 with orders numbered 6 and 7 gives 8, which is saved before
                // it is returned.
                cashServer.ServerInfo.CurrentOrderNumber = this.GetNextFreeNumber<int>(cashServer.ServerInfo.CurrentOrderNumber,
                    (BaseOrder o) => o.Number, (int i1, int i2) => i1 == i2);
                cashServer.SaveServerInfo();
                return cashServer.ServerInfo.CurrentOrderNumber;
            }
        }

        public int GetNextAdditionalOrderNumber() {
            // The licence check runs before the lock, so an unlicensed call never touches the
            // counter.
            if (!licensingService.IsModulePresent(21058901)) {
                throw new NotSupportedException("Custom numeration not supported");
            }

            lock (cashServerInfoGate) {
                // The candidate is compared as text with each order's first FiscalChequeNumbers
                // entry; orders without entries give null, which never matches. For example,
                // current 3 with orders holding "4" and "5" gives 6.
                cashServer.ServerInfo.CurrentAdditionalOrderNumber = this.GetNextFreeNumber<string>(
                    cashServer.ServerInfo.CurrentAdditionalOrderNumber, (BaseOrder o) => o.FiscalChequeNumbers.FirstOrDefault(),
                    (string s, int i) => s == i.ToString());
                cashServer.SaveServerInfo();
                return cashServer.ServerInfo.CurrentAdditionalOrderNumber;
            }
        }

        public void ResetOrderCounter() {
            lock (cashServerInfoGate) {
                ICashServerInfo serverInfo = cashServer.ServerInfo;
                // Both counters are set to 0, so the next call yields 1 unless an order already
                // uses 1. The reserve counter is left unchanged.
                serverInfo.CurrentOrderNumber = 0;
                serverInfo.CurrentAdditionalOrderNumber = 0;
                cashServer.SaveServerInfo();
            }
        }

        public int GetNextReserveBanquetNumber() {
            int reserveNumber;
            lock (cashServerInfoGate) {
                ICashServerInfo serverInfo = cashServer.ServerInfo;
                // A plain increment, with no check against stored orders.
                reserveNumber = serverInfo.CurrentReserveNumber + 1;
                serverInfo.CurrentReserveNumber = reserveNumber;
                cashServer.SaveServerInfo();
            }

            return reserveNumber;
        }

        /// <summary>
        /// Increments first, then keeps incrementing while any used value matches. All orders are
        /// read once per call.
        /// </summary>
        private int GetNextFreeNumber<T>(int currentNumber, Func<BaseOrder, T> propertySelector,
            Func<T, int, bool> numberComparer) {
            T[] usedNumbers;
            currentNumber++;
            usedNumbers = entitiesManager.FrontEntities.GetAll<BaseOrder>().Select(propertySelector).ToArray();
            if (usedNumbers.Any()) {
                while (usedNumbers.Any((T number) => numberComparer(number, currentNumber))) {
                    currentNumber++;
                }
            }

            return currentNumber;
        }

        public void SetHideFromMenuProductsInStopList(bool hideFromMenuProductsInStopList) {
            Brarovo.CashServer.Data.Entities.FrontGroupSettings singleton =
                entitiesManager.FrontEntities.GetSingleton<Brarovo.CashServer.Data.Entities.FrontGroupSettings>();
            // The flag is compared and set under the lock, and Save is skipped when the value is
            // unchanged.
            lock (frontGroupSettingsGate) {
                if (singleton.HideOutOfStockItemsFromPos == hideFromMenuProductsInStopList) {
                    return;
                }

                singleton.HideOutOfStockItemsFromPos = hideFromMenuProductsInStopList;
                singleton.Save();
            }
        }
    }
}
