/*
 * Runs the cash server's lifecycle. Init prepares serialization, configuration and the connection
 * listener. StartUp then runs a long, ordered startup sequence under startSyncObj, reports each
 * step through OnServerStateChanged, and returns false after showing an error whenever a check
 * fails. Cancellation comes from the caller's token linked with startupCts, and Shutdown cancels
 * that source so a running startup can be stopped. Subscriptions and singletons acquired along the
 * way are pushed onto one StackDisposable and disposed together at shutdown. The persisted server
 * info records the last loaded version, the last applied upgrade rule and whether the previous run
 * shut down correctly.
 */
#region

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using Brarovo.CashServer.Agent;
using Brarovo.CashServer.Agent.CustomerDisplay;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Agent.Upgrade.v8_5;
using Brarovo.CashServer.Api;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Data.Tasks;
using Brarovo.CashServer.EntityManager;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Plugins;
using Brarovo.CashServer.Reports;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Cluster.ConfigSwitch.Impl;
using Brarovo.CashServer.Services.CommonEntities;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FrontUpdate;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Json;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.OutOfProcHost;
using Brarovo.CashServer.Services.PreliminaryOrders;
using Brarovo.CashServer.Services.ProductStocks;
using Brarovo.CashServer.Services.Upgrade;
using Brarovo.CashServer.Sync;
using Brarovo.CashServer.Sync.DataManager;
using Brarovo.CashServer.UpdateManager;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;
using Brarovo.CashServer.Util;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using IxteMex.Api;
using IxteMex.Common.Core;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.Serializers;
using Brarovo.Framework.ConfigurationFile;
using Brarovo.Framework.Data;
using Brarovo.Framework.Xml;
using Brarovo.Input.Processors.Services.Keyboard;
using Brarovo.Telemetry;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using IDiagnosticsService = Brarovo.CashServer.Services.IDiagnosticsService;
using ServerState = Brarovo.CashServer.Services.Core.ServerState;
using IAgentWrapper = Brarovo.CashServer.Services.IAgentWrapper;
using DBVersion = Brarovo.CashServer.Data.DBVersion;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;
using IDeliveryService = Brarovo.CashServer.Services.IDeliveryService;
using IDocumentService = Brarovo.CashServer.Services.Data.IDocumentService;
using IFrontUpdateService = Brarovo.CashServer.Services.FrontUpdate.IFrontUpdateService;
using ILicensingService = Brarovo.CashServer.Services.Licensing.ILicensingService;
using IStopListService = Brarovo.CashServer.Services.IStopListService;
using ReportType = Brarovo.CashServer.Services.Data.Reports.ReportType;
using PrintManager = Brarovo.CashServer.Agent.Print.PrintManager;

#endregion

namespace Brarovo.CashServer.Core
{
    /// <summary>
    /// Implements ICashServer and IDisposable; Dispose both shuts the server down and releases the
    /// sync facade that StartUp may have started in the background.
    /// </summary>
    internal sealed class CashServer : ICashServer, IDisposable
    {
        /// <summary>
        /// Only stores the injected services and sets the state to Stopped, so no work happens
        /// until Init and StartUp are called; Stopped is also the state in which Shutdown takes its
        /// short path.
        /// </summary>
        public CashServer(
            IServiceProvider servicesProvider,
            ISerializableConfigService serializableConfigService,
            IConfigService configService,
            IUserInteractionService userInteractionService,
            ISqlCeToSQLiteMigrator sqlCeToSQLiteMigrator,
            IMainThreadDispatcher mainThreadDispatcher,
            IEntitiesManager entitiesManager,
            IFrontEventsService frontEventsService,
            ILocalDevicesService localDevicesService,
            IDiagnosticsService diagnosticsService,
            IFrontStatusService frontStatusService,
            IServerBackupService serverBackupService,
            ILockService lockService,
            IDevicesService devicesService,
            IMainCashService mainCashService,
            IReportService reportService,
            IRmsUpdateService rmsUpdateService,
            IRmsConnectionService rmsConnectionService,
            ILocalTransactionManager localTransactionManager,
            IEventsManager eventsManager,
            IAgentWrapper agentWrapper)
        {
            this.servicesProvider = servicesProvider;
            this.serializableConfigService = serializableConfigService;
            this.configService = configService;
            this.userInteractionService = userInteractionService;
            this.sqlCeToSQLiteMigrator = sqlCeToSQLiteMigrator;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.entitiesManager = entitiesManager;
            this.frontEventsService = frontEventsService;
            this.localDevicesService = localDevicesService;
            this.diagnosticsService = diagnosticsService;
            this.frontStatusService = frontStatusService;
            this.serverBackupService = serverBackupService;
            this.lockService = lockService;
            this.devicesService = devicesService;
            this.mainCashService = mainCashService;
            this.reportService = reportService;
            this.rmsUpdateService = rmsUpdateService;
            this.rmsConnectionService = rmsConnectionService;
            this.localTransactionManager = localTransactionManager;
            this.eventsManager = eventsManager;
            this.agentWrapper = agentWrapper;
            ServerState = ServerState.Stopped;
        }

        #region Fields

        /// <summary>
        /// Resolves the many services that are not injected directly, each at the point in the
        /// startup order where its Init call is reached.
        /// </summary>
        private readonly IServiceProvider servicesProvider;

        private readonly ISerializableConfigService serializableConfigService;
        private readonly IConfigService configService;
        private readonly IUserInteractionService userInteractionService;
        private readonly ISqlCeToSQLiteMigrator sqlCeToSQLiteMigrator;
        private readonly IMainThreadDispatcher mainThreadDispatcher;
        private readonly IEntitiesManager entitiesManager;
        private readonly IFrontEventsService frontEventsService;
        private readonly ILocalDevicesService localDevicesService;
        private readonly IDiagnosticsService diagnosticsService;
        private readonly IFrontStatusService frontStatusService;
        private readonly IServerBackupService serverBackupService;
        private readonly ILockService lockService;
        private readonly IDevicesService devicesService;
        private readonly IMainCashService mainCashService;
        private readonly IReportService reportService;
        private readonly IRmsUpdateService rmsUpdateService;
        private readonly IRmsConnectionService rmsConnectionService;
        private readonly ILocalTransactionManager localTransactionManager;
        private readonly IEventsManager eventsManager;
        private readonly IAgentWrapper agentWrapper;

        /// <summary>
        /// Held for the whole of StartUp and for the teardown part of Shutdown, so teardown waits
        /// until a running startup finishes or stops on cancellation.
        /// </summary>
        private readonly object startSyncObj = new object();

        /// <summary>
        /// Serializes Shutdown calls; it is always taken before startSyncObj, and StartUp takes
        /// only startSyncObj, so the two locks are acquired in one consistent order.
        /// </summary>
        private readonly object stopSyncObj = new object();

        /// <summary>
        /// Linked into the token that StartUp checks between steps and waits on; Shutdown cancels
        /// it, so every ThrowIfCancellationRequested and token wait in startup reacts to a shutdown
        /// request.
        /// </summary>
        private readonly CancellationTokenSource startupCts = new CancellationTokenSource();

        /// <summary>
        /// Guards only the file write in SaveServerInfo so concurrent saves do not interleave;
        /// property changes on serverInfo are made without it.
        /// </summary>
        private readonly object serverInfoSaveSyncObj = new object();

        /// <summary>
        /// Filled on the first ServerInfo access and kept afterwards; StartUp changes its
        /// properties and persists them through SaveServerInfo.
        /// </summary>
        private ICashServerInfo serverInfo;

        /// <summary>
        /// Collects subscriptions, listeners and singletons created during Init and StartUp;
        /// Shutdown disposes all of them in one call.
        /// </summary>
        private readonly StackDisposable disposables = new StackDisposable();

        /// <summary>
        /// Assigned only when StartUp starts the sync facade in the background; Dispose invokes it
        /// after Shutdown.
        /// </summary>
        private Action syncFacadeDisposeAction;

        #endregion

        #region ICashServer

        /// <summary>
        /// Raised by FireStateChanged with a step description, the current ServerState and a
        /// display timeout in milliseconds.
        /// </summary>
        public event ServerStateChangedEventHandler OnServerStateChanged;

        /// <summary>
        /// Null until StartUpdateQueue resolves it during StartUp; Shutdown disposes it only if it
        /// has been set.
        /// </summary>
        public IRmsUploadService UpdateTasksQueueManager
        {
            get;
            private set;
        }

        /// <summary>
        /// The first access reads the info file through LoadServerInfo, and the cached object is
        /// returned from then on.
        /// </summary>
        public ICashServerInfo ServerInfo => serverInfo ?? (serverInfo = LoadServerInfo());

        /// <summary>
        /// Falls back to a fresh CashServerInfo when the file does not load, recording the load
        /// state either way so StartUp can distinguish a real previous run from missing or
        /// unreadable info.
        /// </summary>
        private static CashServerInfo LoadServerInfo()
        {
            LoadState loadState = SafeObjectStateSaver.TryLoadFromFileSafe(HomePathHelper.CashServerInfoFile, out CashServerInfo serverInfo);
            var result = loadState == LoadState.Success ? serverInfo : new CashServerInfo();
            result.LastLoadState = loadState;
            // Folds the separate delivery counter into the order counter so numbering continues
            // past the higher of the two; for example, order 120 and delivery 135 leave
            // CurrentOrderNumber at 135 and clear the delivery counter.
            if (result.CurrentDeliveryNumber != null)
            {
                result.CurrentOrderNumber = Math.Max(result.CurrentOrderNumber, (int)result.CurrentDeliveryNumber);
                result.CurrentDeliveryNumber = null;
            }
            return result;
        }

        /// <summary>
        /// Writes the cached serverInfo field directly; StartUp calls this after recording the
        /// current version, the upgrade rule and the shutdown flag.
        /// </summary>
        public void SaveServerInfo()
        {
            lock (serverInfoSaveSyncObj)
                SafeObjectStateSaver.SaveToFile(
                    HomePathHelper.CashServerInfoFile,
                    serverInfo);
        }

        #endregion

        #region Init and Start

        /// <summary>
        /// Registers two root entity types and four extra serializers with the shared
        /// SerializersManager; Init calls it before the configuration services' own Init calls.
        /// </summary>
        private static void AddAdditionalConverters()
        {
            SerializersManager.RegisterRootEntityType<ServerEntity>();
            SerializersManager.RegisterRootEntityType<FrontEntity>();
            SerializersManager.AddSerializer(new RgbColorSerializer());
            SerializersManager.AddSerializer(new LocalizableStringSerializer());
            SerializersManager.AddSerializer(new TablesListSerializer());
            SerializersManager.AddSerializer(new LegacyTolerantBarcodeDictionarySerializer());
        }

        /// <summary>
        /// Resolves each named field on fieldsOwner once by reflection, public or not, then
        /// registers every field as ignored for every listed type; two names and three types make
        /// six registrations.
        /// </summary>
        private static void HideFieldsFromSerialization(Type fieldsOwner, IEnumerable<string> fieldNames, params Type[] typesToHideFields)
        {
            var fieldsToHide = fieldNames
                .Select
                (
                    fieldName => fieldsOwner
                        .GetField(
                            fieldName,
                            BindingFlags.Instance
                            | BindingFlags.NonPublic
                            | BindingFlags.Public)
                )
                .ToList();

            foreach (var typeToHideField in typesToHideFields)
            {
                foreach (var fieldToHide in fieldsToHide)
                {
                    Serializer.RegisterIgnoredMemberForType(typeToHideField, fieldToHide);
                }
            }
        }

        /// <summary>
        /// Excludes the device field declared on CardProcessingDriver from serialization of the
        /// four listed driver types.
        /// </summary>
        private static void HideDeviceFieldOfCardProcessingDriverFromSerialization()
        {
            HideFieldsFromSerialization(typeof(CardProcessingDriver), new[] { "device" },
                typeof(EdelweissDriver), typeof(HoistDriver), typeof(WeldelixDriver), typeof(PulsarDriver));
        }

        /// <summary>
        /// When no debugger is attached, replaces a redirected standard output or error stream with
        /// TextWriter.Null so writes to it are discarded; a console that is not redirected is left
        /// as it is.
        /// </summary>
        private static void OverrideConsoleStreams()
        {
            if (Debugger.IsAttached)
                return;

            if (Console.IsOutputRedirected)
                Console.SetOut(TextWriter.Null);

            if (Console.IsErrorRedirected)
                Console.SetError(TextWriter.Null);
        }

        /// <summary>
        /// Gives the configuration a persistent agent id the first time it is empty and saves it at
        /// once, so later runs reuse the stored value; SendToEmbeddedAgent and DeviceListChanged
        /// match devices against this id.
        /// </summary>
        private void InitAgentIdIfNeed()
        {
            var config = configService.CashServerConfig;

            if (config.AgentId != Guid.Empty)
                return;

            config.AgentId = Guid.NewGuid();
            config.Save();
        }

        /// <summary>
        /// Prepares process-wide state ahead of StartUp: console streams, serializers,
        /// configuration, the agent id, entity registries and the connection service.
        /// </summary>
        public void Init()
        {
            OverrideConsoleStreams();
            AddAdditionalConverters();
            serializableConfigService.Init();
            configService.Init();
            InitAgentIdIfNeed();
            HideDeviceFieldOfCardProcessingDriverFromSerialization();
            EntitiesRegistry.RegisterClasses();
            CashServerEntityRegister.RegisterCashServerEntities();
            // The delivery restriction service receives a callback rather than a value, so it
            // reads the live connection status each time it calls it.
            CommonDeliveryRestrictionService.InitializeCustom(() => rmsConnectionService.ConnectionStatus == ConnectionStatus.Connected);
            rmsConnectionService.Init();
            // Every time the connection state stream reports Connected, update listening begins;
            // the subscription goes onto disposables so Shutdown ends it.
            disposables.Push(
                rmsConnectionService.CurrentState
                                    .Where(x => x.Item1 == ConnectionStatus.Connected)
                                    .Subscribe(_ => rmsUpdateService.BeginListen())
            );
            // Applies the configured culture last, after configService.Init has loaded the
            // configuration that holds it.
            CultureHelper.UpdateCulture(configService.CashServerConfig.LocalizationCultureInfo);
        }

        /// <summary>
        /// Registers a factory for each report; all of them create a new instance except the full
        /// session report, whose factory returns the one shared fullReport object, so the
        /// background pre-calculation below fills that same instance.
        /// </summary>
        private void InitializeReports()
        {
            var fullReport = new CafeSessionFullReport();
            reportService.Add(() => new EmployeeAttendanceReport());
            reportService.Add(() => new SessionWriteoffReport());
            reportService.Add(() => new ServerWriteoffReport());
            reportService.Add(() => new SessionSalesReport());
            reportService.Add(() => new ServerSalesReport());
            reportService.Add(() => new SalesByTypeWithTaxServerReport());
            reportService.Add(() => new SalesByTypeWithTaxSessionReport());
            reportService.Add(() => new SalesByWaiterServerReport());
            reportService.Add(() => new SessionExpenseReport());
            reportService.Add(() => new ServerExpenseReport());
            reportService.Add(() => new EmployeesNutritionReport());
            reportService.Add(() => new SessionHourlyReport());
            reportService.Add(() => new ServerHourlyReport());
            reportService.Add(() => new OrdersSummaryReport());
            reportService.Add(() => new SessionDiscountReport());
            reportService.Add(() => new SalesByPaymentTypeServerReport());
            reportService.Add(() => new CafeSessionSummaryReport());
            reportService.Add(() => new CafeSessionClosingSummaryReport());
            reportService.Add(() => new SalesByPaymentTypeSessionReport());
            reportService.Add(() => fullReport);
            reportService.Add(() => new ChequeTapeReport());
            reportService.Add(() => new CafeSessionDeliveriesReport());
            reportService.Add(() => new DeliveryDishesReport());
            reportService.Add(() => new ProblemOperationsReport());
            reportService.Add(() => new EmployeeDebtsReport());
            reportService.Add(() => new OrderGapReport());
            reportService.Add(() => new SessionSalesRegisterReport());
            reportService.Add(() => new SessionSalesExtendedRegisterReport());
            reportService.Add(() => new PayInOutReport());
            reportService.Add(() => new EgaisProductUnsealReport());
            reportService.Add(() => new DonationsReport());

            // Предзаполнение полного отчета по кассовой сессии в фоновом потоке для того, чтобы
            // после открытия какой-нибудь из дочерних вкладок в окне итогового отчета по кассовой сессии (возникает при
            // закрытии кассовой сессии) будет подтягиваться отчет из кэша.
            Task
                .Run(() =>
                     {
                         Log.Debug("Start prepare full report.");
                         // The stopwatch only feeds the debug log; a calculation failure is logged
                         // and swallowed here, so it does not surface through the main-thread
                         // rethrow.
                         var stopwatch = new Stopwatch();
                         stopwatch.Start();
                         try
                         {
                             // CreateSystemReport is handed the same fullReport factory, so
                             // Calculate runs on the instance registered above.
                             reportService.CreateSystemReport(
                                              ReportType.CafeSessionFullReport,
                                              () => fullReport)
                                          .Calculate();
                         }
                         catch (Exception e)
                         {
                             Log.Error(e);
                         }
                         finally
                         {
                             stopwatch.Stop();
                             Log.DebugFormat(
                                 "End prepare full report. Process duration {0}.",
                                 stopwatch.Elapsed);
                         }
                     }).
                RethrowExceptionToMainThread(mainThreadDispatcher);
        }

        #region CheckLoadedAssemblies

        /// <summary>
        /// Uses ordinal, case-insensitive comparisons for both the name and the company checks; an
        /// assembly without an AssemblyCompanyAttribute is excluded rather than treated as an
        /// error.
        /// </summary>
        private static bool IsFrontAssembly(Assembly assembly)
        {
            string assemblyName = assembly.GetName().Name;
            var hasFrontAssemblyName = assemblyName.StartsWith(
                                           "Brarovo.CashServer",
                                           StringComparison.OrdinalIgnoreCase)
                                       || assemblyName.StartsWith(
                                           "IxteMex", StringComparison.OrdinalIgnoreCase)
                                       || assemblyName.StartsWith(
                                           "Brarovo.Framework", StringComparison.OrdinalIgnoreCase)
                                       || string.Equals(
                                           assemblyName, "Brarovo.Data",
                                           StringComparison.OrdinalIgnoreCase);
            if (!hasFrontAssemblyName)
                return false;

            AssemblyCompanyAttribute companyName =
                AssemblyHelper.GetAssemblyCustomAttribute<AssemblyCompanyAttribute>(assembly);
            // Only assemblies whose name matches one of the prefixes and whose company attribute
            // is "braratro" are version-checked.
            return !(companyName == null ||
                     !string.Equals(companyName.Company, "braratro", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Builds one line per selected assembly whose version string differs from mainVersion,
        /// such as "Some.Assembly: 1.2.3" when mainVersion is 1.2.4. The StringBuilder is passed
        /// straight into the message format, so the error text lists every mismatch.
        /// </summary>
        private bool CheckLoadedAssemblies(string mainVersion)
        {
            var invalidAssemblies = AppDomain.CurrentDomain.GetAssemblies()
                                             .Where(assembly => IsFrontAssembly(assembly))
                                             .Select(assembly => new
                                              {
                                                  assembly,
                                                  assemblyVersion = AssemblyHelper.GetAssemblyVersion(assembly)
                                              }).Where(a => !string.Equals(
                                                  mainVersion, a.assemblyVersion,
                                                  StringComparison.OrdinalIgnoreCase))
                                             .Select(
                                                 a => a.assembly.GetName().Name + ": " + a.assemblyVersion)
                                             .Aggregate(
                                          new StringBuilder(), (sb, assemblyInfo) => sb.AppendLine(assemblyInfo));

            // An empty builder means every selected assembly matched; StartUp skips this whole
            // check when IgnoreFrontVersionCheck is set.
            if (invalidAssemblies.Length > 0)
            {
                var message = string.Format(
                    CommonLocalResources.IncompatibleAssemblyVersionTempate, mainVersion,
                    invalidAssemblies);
                Log.Error(message);

                ShowErrorMessage(message);
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Copies the delegate to a local before invoking it, so a handler removed concurrently
        /// cannot leave a null call. The timeout defaults to 500, and ShowErrorMessage passes 30000
        /// for errors.
        /// </summary>
        private void FireStateChanged(string description, int timeout = 500)
        {
            var onServerStateChanged = OnServerStateChanged;
            onServerStateChanged?.Invoke(description, ServerState, timeout);
        }

        /// <summary>
        /// Initializes the events store before the transaction store; verifyDatabase is StartUp's
        /// incorrect-shutdown flag. Only an IOException is logged here before being rethrown;
        /// StartUp catches any exception from this call and stops.
        /// </summary>
        private void InitEventsAndTransactionsDb(bool verifyDatabase)
        {
            try
            {
                eventsManager.Init(verifyDatabase);
                localTransactionManager.Init(verifyDatabase);
            }
            catch (IOException e)
            {
                Log.Error(
                    "Unhandled exception in check server state thread: ", e);
                throw;
            }
        }

        /// <summary>
        /// Runs local Init calls in a fixed order: settings and caches, the synchronization manager
        /// and main cash service, network services and the common entities client, then the lock
        /// service around the entity fix-up, then services fed by server data, and finally keyboard
        /// input.
        /// </summary>
        private void InitLocalServices(bool startingAfterIncorrectShutdown, CancellationToken cancel)
        {
            servicesProvider.GetRequiredService<IConfigService>().CafeSetup.Init();

            servicesProvider.GetRequiredService<IBackgroundImageService>().Init();
            servicesProvider.GetRequiredService<ISavedImagesService>().Init();
            servicesProvider.GetRequiredService<IPaymentActionsService>().Init();
            servicesProvider.GetRequiredService<ICafeSessionService>().Init();
            servicesProvider.GetRequiredService<IAllergenGroupService>().Init();
            servicesProvider.GetRequiredService<ICurrencyRatesService>().Init();
            servicesProvider.GetRequiredService<IEmployeesScheduleService>().Init();

            // Receives the same incorrect-shutdown flag that StartUp passes as verifyDatabase to
            // the events and transactions stores.
            SynchronizationDataManager.Instance.Init(startingAfterIncorrectShutdown);

            // IsMainCash is read after this call, both below and inside the deferred fix-up action
            // returned by BeforeLocksServiceStarted.
            mainCashService.Init();

            // network services
            servicesProvider.GetRequiredService<INetworkingService>().Init();
            servicesProvider.GetRequiredService<ICheckMainCashService>().Init();
            // The client is built on the main cash service's stream of adjacent agent changes, so
            // it is created after mainCashService.Init; it is pushed onto disposables for
            // Shutdown.
            disposables.Push(new CommonEntitiesSynchronizationClient(
                                             mainCashService.AdjacentMainCashAgentsAndCurrentGroupAgentsChanges,
                                             mainThreadDispatcher,
                                             servicesProvider,
                                             servicesProvider.GetRequiredService<IServiceCaller>(),
                                             servicesProvider.GetRequiredService<IEntitiesManager>(),
                                             servicesProvider.GetRequiredService<INetworkingService>(),
                                             servicesProvider.GetRequiredService<ILocalDevicesService>(),
                                             servicesProvider.GetRequiredService<IRmsEntitiesExchangeService>(),
                                             servicesProvider.GetRequiredService<IHostApplicationLifetime>())
            );

            servicesProvider.GetRequiredService<IRemoteApiOperationsClient>().Init();

            // Инициализация общих сущностей должна проходить после инициализации списка агентов в сети
            if (mainCashService.IsMainCash)
                servicesProvider.GetRequiredService<ICommonEntitiesRmsSynchronization>().Init();

            // Entity fix-ups are computed before the lock service starts, but saving them is
            // returned as an action that runs only after lockService.CompleteInitialization,
            // because saving needs locks.
            var afterLocksServicesStarted = BeforeLocksServiceStarted(cancel);

            lockService.Init();

            servicesProvider.GetRequiredService<IFrontUpdateService>().Init();

            // Lock initialization is marked complete only after the front update service has
            // initialized between the two lock calls.
            lockService.CompleteInitialization();

            // Runs the deferred save; it can block while retrying locks until they succeed or the
            // token is cancelled.
            afterLocksServicesStarted();

            //данные из rms
            servicesProvider.GetRequiredService<IDocumentService>().Init();
            servicesProvider.GetRequiredService<IStopListService>().Init();
            serverBackupService.Init();

            //Сервисы проблемных событий
            servicesProvider.GetRequiredService<IProblemOperationsEventsService>().Init();

            servicesProvider.GetRequiredService<IProductStocksService>().Init();

            servicesProvider.GetRequiredService<IPreliminaryOrdersService>().Init();

            servicesProvider.GetRequiredService<IDeliveryTerminalsService>().Init();
            servicesProvider.GetRequiredService<IRmsConfigService>().Init();
            servicesProvider.GetRequiredService<IUpgradeService>().Init();
            servicesProvider.GetRequiredService<ICustomDataService>().Init();
            servicesProvider.GetRequiredService<IDeliveryService>().Init();
            servicesProvider.GetRequiredService<ISubscriptionRegistryService>().Init();

            // The keyboard driver and event monitor are process-wide instances, and pushing them
            // onto disposables ties their lifetime to this server's Shutdown.
            servicesProvider.GetRequiredService<IKeyboardInputService>().Configurate(configService.ReaderDevicesConfig, true);
            disposables.Push(KeyboardDriver.Instance);
            KeyboardEventMonitorService.Instance.Init();
            disposables.Push(KeyboardEventMonitorService.Instance);
        }

        /// <summary>Common migration wrapper for different case of orders fix after database errors</summary>
        /// <param name="cancel">Cancellation token for abort initial syncronization for some cases</param>
        /// <returns>Background job what do entities fix after locks are initialized</returns>
        private Action BeforeLocksServiceStarted(CancellationToken cancel)
        {
            // Collects fast-food orders that have no owner terminal and synchronized entities
            // whose SyncRevision is still 0. Only in-memory objects change in this method; nothing
            // is saved here.
            var ordersToFixOwner = entitiesManager.FrontEntities.GetAll<CommonOrder>(order => order.IsFastFoodOrder() && order.OwnerTerminalId == Guid.Empty);
            // Try to fix order with revision = 0 and entities with revision = 0 by assign it revision after sync ends.
            var entitiesToFixSyncRevision = entitiesManager.FrontEntities.GetAllSynchronizedEntities(e => e.SyncRevision == 0).Cast<SynchronizedFrontEntity>().ToList();

            // With nothing to fix, a no-op action is returned so the caller can invoke the result
            // without checking.
            if (!ordersToFixOwner.Any() && !entitiesToFixSyncRevision.Any())
            {
                return () => { };
            }

            // The local terminal id is boxed once and written straight into the owner field of
            // each order by reflection.
            var localTerminalId = (object)localDevicesService.LocalTerminal.Id;
            var ownerTerminalIdField = CommonOrder.TryGetFastFoodOrderOwnerTerminalIdField();
            ordersToFixOwner.ForEach(order =>
            {
                ownerTerminalIdField.SetValue(order, localTerminalId);
            });

            // Only the main cash assigns revisions. It takes the highest SyncRevision among live
            // entities and deleted-entity records, then numbers the zero-revision entities after
            // it in list order; with a maximum of 500 and three entities, they get 501, 502 and
            // 503.
            if (mainCashService.IsMainCash)
            {
                var maxRevision = entitiesManager.FrontEntities.GetAllSynchronizedEntities()
                                                 .Select(entity => entity.SyncRevision)
                                                 .Concat(
                                                     entitiesManager.FrontEntities
                                                                    .GetDeletedSynchronizedFrontEntities().Values)
                                                 .Max();

                entitiesToFixSyncRevision.ForEach((order, index) => order.SyncRevision = maxRevision + index + 1);
            }

            // The returned action runs once the lock service is ready. Immutable entities are
            // deep-cloned before saving so the stored instances are not modified in place, the
            // save runs under locks on the entities being saved, and the lock is released
            // afterwards.
            return () =>
            {
                if (!mainCashService.IsMainCash)
                {
                    FireStateChanged(CommonLocalResources.CashServerStartup_FirstPersonalSessionsSynchronization_Terminal, 500);
                }

                var entitiesToSave = entitiesToFixSyncRevision
                                    .Select(e => entitiesManager.FrontEntities.IsImmutable(e) ? Serializer.DeepClone(e) : e)
                                    .ToList();

                var (lock_, lockedObjectsToken) = GetLockUntilSuccess(entitiesToSave, cancel);

                // A non-main cash does not renumber locally; it queues the owner-fixed orders for
                // synchronization instead and reports progress before and after waiting for locks.
                if (!mainCashService.IsMainCash)
                {
                    SynchronizationDataManager.Instance.EnqueueUpdatingEntities(ordersToFixOwner.Select(order => order.Id));
                    FireStateChanged(CommonLocalResources.CashServerStartup_DBInitializing, 500);
                }

                entitiesManager.FrontEntities.Save(false, lockedObjectsToken, entitiesToSave);

                lock_.Dispose();
            };
        }

        /// <summary>
        /// Retries GetNewLockSilent every MainCashConnectionWait, three seconds, until a lock
        /// succeeds, and only cancellation ends the loop early, with OperationCanceledException.
        /// Entities that are not ILockable are ignored, and when none are lockable an empty
        /// disposable and an empty token are returned.
        /// </summary>
        private (IDisposable, ILockedObjectsToken) GetLockUntilSuccess(IEnumerable<ISynchronizedFrontEntity> entities, CancellationToken cancel)
        {
            var lockable = entities.OfType<ILockable>().ToList();
            if (lockable.IsEmpty())
            {
                return (Disposable.Empty, LockedObjectsTokenExtensions.Empty);
            }

            Log.Info($"Getting new locks for {string.Join(", ", lockable.Select(e => e.Id))}");

            var lock_ = lockService.GetNewLockSilent(lockable);
            while (!lock_.IsSuccessLock)
            {
                cancel.WaitHandle.WaitOne(MainCashConnectionWait);
                cancel.ThrowIfCancellationRequested();
                lock_ = lockService.GetNewLockSilent(lockable);
            }

            Log.Info($"Locks Successful");
            return (lock_, lock_.LockedObjects);
        }

        /// <summary>
        /// Returns false when the order service reports a failed Init, which makes StartUp stop;
        /// the kitchen service is initialized only after the existing orders have been validated.
        /// </summary>
        private bool InitOrderDependentServices()
        {
            FireStateChanged(CommonLocalResources.CashServerStartup_ValidateExistingOrders, 500);

            if (!servicesProvider.GetRequiredService<IOrderService>().Init())
                return false;

            servicesProvider.GetRequiredService<IKitchenService>().Init();

            return true;
        }

        /// <summary>
        /// Exposes the upload service through UpdateTasksQueueManager so that Shutdown can dispose
        /// it.
        /// </summary>
        private void StartUpdateQueue()
        {
            UpdateTasksQueueManager = servicesProvider.GetRequiredService<IRmsUploadService>();
        }

        /// <summary>
        /// Casts to the concrete EntitiesManager for loading and applying updates. When local
        /// entities exist, they are applied and checked and the connection is opened without a
        /// progress callback. When LoadEntities returns null, the connection is opened with a
        /// callback that forwards its progress text through FireStateChanged.
        /// </summary>
        private bool LoadLocalEntities(CancellationToken cancellationToken)
        {
            var manager = (EntitiesManager)entitiesManager;
            Pair<Pair<EntitiesVersion, List<ServerEntity>>, IReadOnlyList<FrontEntity>>? entities;
            try
            {
                entities = manager.LoadEntities(cancellationToken);
            }
            catch (UninitializedEntitiesAfterDeserializationException abortExc)
            {
                // Entities left uninitialized after deserialization stop startup: the error is
                // shown and logged, and false is returned.
                ShowErrorMessage(CommonLocalResources.UninitializedEntitiesExistAfterLoadingError);
                Log.ErrorFormat("{0}{1}", abortExc.Message, "Application emergency closed.");
                return false;
            }

            if (entities != null)
            {
                FireStateChanged(CommonLocalResources.CashServerStartup_LocalDataProcessing, 500);
                manager.ApplyUpdate(rmsUpdateService, entities.Value);

                // Startup fails if two non-deleted points of sale that both have a cash register
                // and a receipt printer point to the same cash register.
                if (
                    manager.ServerEntities.GetAllNotDeleted<IPointOfSale>().Where(
                               pos => pos.CashRegister != null && pos.ReceiptPrinter != null)
                           .Select(p => p.CashRegister)
                           .HasDuplicates())
                {
                    ShowErrorMessage(CommonLocalResources.CashServerStartup_PosError);
                    return false;
                }

                rmsConnectionService.Connect(null);
                return true;
            }

            FireStateChanged(CommonLocalResources.CashServerStartup_LoadingDataFromServer, 500);
            rmsConnectionService.Connect(
                description => FireStateChanged(description, 500));
            return true;
        }

        /// <summary>
        /// Runs the blocking registration check against the configured server URL on the thread
        /// pool and returns only its success flag.
        /// </summary>
        public async Task<bool> CheckTerminalRegistered()
        {
            return await Task.Run(() => rmsConnectionService.CheckTerminalRegistration(configService.CashServerConfig.ServerUrl).IsSuccess);
        }

        /// <summary>
        /// Returns at once when the configuration already marks the terminal as registered.
        /// Otherwise it switches to TerminalRegistering, polls the flag every ten seconds and
        /// returns to Initializing once it is set; cancellation during the wait throws out of
        /// StartUp.
        /// </summary>
        private void WaitForTerminalRegistering(CancellationToken cancel)
        {
            TimeSpan checkSleep = TimeSpan.FromSeconds(10);

            if (configService.CashServerConfig.TerminalRegistered)
                return;

            ServerState = ServerState.TerminalRegistering;
            cancel.ThrowIfCancellationRequested();

            FireStateChanged(CommonLocalResources.CashServerStartup_TerminalRegistering, 500);

            while (!configService.CashServerConfig.TerminalRegistered)
            {
                Log.Debug("Wait for terminal registering...");

                cancel.WaitHandle.WaitOne(checkSleep);
                cancel.ThrowIfCancellationRequested();
            }

            ServerState = ServerState.Initializing;
        }

        /// <summary>
        /// Loops until the diagnostics service reports a Normal setup status. Each round shows
        /// either the connection error, for the three listed connection results, or the status
        /// description. Exceptions from the status check are logged and the loop goes on.
        /// </summary>
        private void WaitForServerLoaded(CancellationToken cancel)
        {
            while (true)
            {
                try
                {
                    CashServerSetupStatus setupStatus = diagnosticsService.GetSetupStatus();
                    Log.Debug("CashServer status: " + setupStatus);
                    if (setupStatus == CashServerSetupStatus.Normal)
                        break;
                    string msg = rmsConnectionService.ConnectionResult == ConnectionResult.CONNECTION_ERROR
                                 || rmsConnectionService.ConnectionResult
                                 == ConnectionResult.ConfiguredBrarovoIdDoesntMatchWithCurrent
                                 || rmsConnectionService.ConnectionResult
                                 == ConnectionResult.INCORRECT_SERVER_VERSION
                        ? rmsConnectionService.ConnectionError
                        : setupStatus.GetTextDescription();

                    FireStateChanged(msg, 500);
                }
                catch (Exception e)
                {
                    Log.Error(
                        "Unhandled exception in check server state thread: ", e);
                }

                // Waits up to CheckServerStatusSleep, one second, but Take(1).ToTask() completes
                // on the next server entities update, which ends the wait early; the token makes
                // Wait throw OperationCanceledException on shutdown.
                ServerEntitiesUpdateFinished.Observable.Take(1).ToTask().Wait((int) CheckServerStatusSleep.TotalMilliseconds, cancel);
            }
        }

        /// <summary>
        /// Rejects a clock that is not later than the build time stored in VersionInfo, converted
        /// from Unix milliseconds to local time. Service mode gets the short message format and
        /// interactive mode the long one, both showing today's date.
        /// </summary>
        private bool CheckSystemDate()
        {
            var now = DateTime.Now;
            var buildTime = DateTimeOffset.FromUnixTimeMilliseconds(VersionInfo.BUILD_DATE_MILLIS).LocalDateTime;
            if (now > buildTime)
                return true;

            Log.Error($"Current date '{now}' should exceed application build time {buildTime}.");

            var message = configService.RunInServiceMode
                ? string.Format(
                    CommonUILocalResources.WrongWindowsDateStartupMessageShortFormat,
                    now.ToShortDateString())
                : string.Format(
                    CommonUILocalResources.WrongWindowsDateStartupMessageLongFormat,
                    now.ToShortDateString());
            ShowErrorMessage(message);

            return false;
        }

        /// <summary>
        /// In service mode the message goes out as a state change with a 30000 ms timeout,
        /// surrounded by two five-second sleeps that block the calling thread; otherwise it is sent
        /// to the user interaction service.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            if (configService.RunInServiceMode)
            {
                System.Threading.Thread.Sleep(5000);
                FireStateChanged(message, 30000);
                System.Threading.Thread.Sleep(5000);
            }
            else
            {
                userInteractionService.SendErrorMessage(message);
            }
        }

        /// <summary>
        /// Refuses to start while Initializing or Started. The whole sequence runs under
        /// startSyncObj, each failed check shows an error and returns false, and cancellation
        /// between steps throws OperationCanceledException, which this method does not catch.
        /// </summary>
        public bool StartUp(CancellationToken cancellationToken)
        {
            if (ServerState == ServerState.Initializing || ServerState == ServerState.Started)
                throw new BrarovoException("Cash server already started.");

            // The linked token fires on either the caller's token or Shutdown. The registration
            // also cancels loadEntitiesTcs, so the continuations waiting for loaded entities do
            // not go on.
            var cancel = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, startupCts.Token).Token;
            // Completed with true only near the end of StartUp, once the services are initialized;
            // agent device setup and device change handlers wait on it.
            var loadEntitiesTcs = new TaskCompletionSource<bool>();

            cancel.Register(() => loadEntitiesTcs.TrySetCanceled());
            cancel.ThrowIfCancellationRequested();

            lock (startSyncObj)
            {
                ServerState = ServerState.Initializing;
                var currentVersion = EnvironmentHelper.GetMainVersion();

                //Пишем в лог версии компонентов этого кассового сервера.
                FlushVersionsToLog();
                cancel.ThrowIfCancellationRequested();

                if (!CheckSystemDate())
                    return false;

                EliminateHangedChildProcesses();

                // When the last info load succeeded and the running version differs from the
                // recorded one, a backup labelled with both versions is made before any data is
                // touched.
                var oldVersion = ServerInfo.LastLoadedAssemblyVersion;
                if (ServerInfo.LastLoadState == LoadState.Success && currentVersion != oldVersion)
                {
                    FireStateChanged(CommonLocalResources.CreatingBackupBeforeUpgrade, 500);
                    FileSystemUtils.CreateCashServerBackup($"upgrade from {oldVersion} to {currentVersion}", Log);
                }

                WaitForTerminalRegistering(cancel);
                cancel.ThrowIfCancellationRequested();

                // Both flags are read here, before storage preparation and before
                // IsLastShutdownCorrect is overwritten further down; they drive database
                // verification and the front events fired at the end.
                bool isEntitiesStorageExist = Directory.Exists(HomePathHelper.EntitiesStoragePath);
                bool hasIncorrectShutdown = !ServerInfo.IsLastShutdownCorrect;

                // Any exception from copying old SqlCe data into SQLite, or from preparing entity
                // storage below, stops startup and shows its message.
                try
                    {
                        SqlCeToSQLiteCopier.CopyDataFromSqlCeToSQLite(Log, sqlCeToSQLiteMigrator, serializableConfigService);
                    }
                catch (Exception e)
                    {
                        Log.Error("Copy data from SqlCe to SQLite raised exception", e);
                        ShowErrorMessage(e.Message);
                        return false;
                    }

                try
                {
                    entitiesManager.PrepareEntitiesStorage(hasIncorrectShutdown, configService.CashServerConfig.AgentId);
                    servicesProvider.GetRequiredService<IRemoteCommonEntitiesSynchronizationService>().Init();
                }
                catch (Exception e)
                {
                    Log.Error("Prepare entities storage raised exception", e);
                    ShowErrorMessage(e.Message);
                    return false;
                }

                // Upload queue items kept in preserved database files are moved into the current
                // storage before the rest of startup proceeds.
                RestoreUploadQueueFromPreservedDatabases();

                CreateReportFoldersIfNeed();
                cancel.ThrowIfCancellationRequested();

                servicesProvider.GetRequiredService<IOutOfProcHostsService>().Init();
                cancel.ThrowIfCancellationRequested();

                // Sometimes starting a remote process can take some time. Remote process initialization speed depends on a disk thread load. 
                // For example large database writing can slowdown disk access and next agent starting goes slow, so we start agent initialization in parallel.
                var agentStartTask = Task.Run(() => agentWrapper.Init(() => OnAgentStarted(loadEntitiesTcs.Task, cancel)));
                // Exceptions from the parallel agent start are logged when they happen; the same
                // task is awaited later at the agent step, where a failure ends startup.
                Brarovo.Framework.Common.TaskUtils.HandleExceptions(agentStartTask, e => Log.Error("Couldn't run agent process", e));

                servicesProvider.GetRequiredService<IMessageService>().Init();

                FireStateChanged(CommonLocalResources.CashServerStartup_PluginsLoading, 500);
                // In service mode plugins see only the cash server flag; otherwise the main
                // controller flag is added. Only plugins without an API load now, and the API
                // plugins are set much later from the same search result.
                var pluginEnvironment = configService.RunInServiceMode ? PluginEnvironment.CashServerExists : PluginEnvironment.CashServerExists | PluginEnvironment.MainControllerExists;
                var pluginsManager = (PluginsManager)servicesProvider.GetRequiredService<IPluginsService>();
                var pluginsToLoad = pluginsManager.Search();
                ServerInfo.LoadedPlugins = pluginsManager.TryLoadNoApiPlugins(pluginsToLoad, pluginEnvironment);
                ServerInfo.IsPluginsLoaded = true;
                cancel.ThrowIfCancellationRequested();

                FireStateChanged(CommonLocalResources.CashServerStartup_CheckVersion, 500);
                // The version check runs after plugin loading, so it covers every assembly loaded
                // into the AppDomain by then.
                if (!configService.CashServerConfig.IgnoreFrontVersionCheck && !CheckLoadedAssemblies(currentVersion))
                    return false;

                // After a successful info load, the upgrade tool brings entities from the recorded
                // version to the current one, and null means startup must stop. When the info was
                // not loaded, the rule number is set to the tool's maximum and no rules run.
                if (ServerInfo.LastLoadState == LoadState.Success)
                {
                    var newLastAppliedUpgradeRule = RunUpgradeToolIfRequired(oldVersion, currentVersion, ServerInfo.LastAppliedUpgradeRule);
                    if (newLastAppliedUpgradeRule == null)
                    {
                        return false;
                    }

                    ServerInfo.LastAppliedUpgradeRule = (int)newLastAppliedUpgradeRule;
                }
                else
                {
                    ServerInfo.LastAppliedUpgradeRule = GetMaxUpgradeRuleNumber();
                }

                // Records the current version and marks this run as not yet cleanly shut down,
                // then saves, so a crash from here on leaves the flag false for the next start.
                ServerInfo.LastLoadedAssemblyVersion = currentVersion;
                ServerInfo.IsLastShutdownCorrect = false;

                SaveServerInfo();
                FileSystemUtils.DeleteOldBackups(Log);
                cancel.ThrowIfCancellationRequested();

                configService.CashServerDebugConfig?.Save();

                RemoteServiceBase.Initialize(servicesProvider.GetRequiredService<IHostApplicationLifetime>());
                LongPollingRequestContextState.Initialize(configService.CashServerConfig.EnableExperimentalInternalApi);
                Task syncFacadeInitTask = null;
                // With the experimental internal API disabled, the sync facade starts on a
                // background thread. The action kept for Dispose waits for that start, ignores
                // only an address-in-use failure, which StartUp reports itself below, and then
                // disposes the facade.
                if (!configService.CashServerConfig.EnableExperimentalInternalApi)
                {
                    syncFacadeInitTask = Task.Run(() => SyncFacade.Instance.Init());
                    syncFacadeDisposeAction = () =>
                    {
                        try
                        {
                            syncFacadeInitTask.Wait();
                        }
                        catch (AggregateException ex)
                        {
                            if (ex.Flatten().InnerException is AddressAlreadyInUseException)
                            {
                                // все уже обработано, тихо игнорируем
                            }
                            else
                            {
                                throw;
                            }
                        }

                        SyncFacade.Instance.Dispose();
                    };
                }

                FireStateChanged(CommonLocalResources.CashServerStartup_UpdateQueueInitializing, 500);
                StartUpdateQueue();
                cancel.ThrowIfCancellationRequested();
                configService.Group.Init();
                localDevicesService.Init();

                // The print manager's change subscription is pushed onto disposables so Shutdown
                // ends it.
                disposables.Push(PrintManager.SubscribeForObjectChangedEvents());

                cancel.ThrowIfCancellationRequested();

                servicesProvider.GetRequiredService<IProductService>().Init();
                cancel.ThrowIfCancellationRequested();
                diagnosticsService.Init();
                frontStatusService.Init();
                cancel.ThrowIfCancellationRequested();

                FireStateChanged(CommonLocalResources.CashServerStartup_LocalDataReading, 500);
                if (!LoadLocalEntities(cancel))
                    return false;

                // Device change events are deferred until entities are loaded by chaining onto
                // loadEntitiesTcs; if startup is cancelled first, the continuation is skipped. The
                // listener's removal is pushed onto disposables.
                Action<EntityChangedEventArgs<IAgentDevice>> agentDeviceListener = obj =>
                {
                    loadEntitiesTcs.Task.ContinueWith(_ => DeviceListChanged(obj), TaskContinuationOptions.NotOnCanceled);
                };
                entitiesManager.ServerEntities.AddListener<IAgentDevice>(agentDeviceListener);

                disposables.Push(Disposable.Create(() => entitiesManager.ServerEntities.RemoveListener<IAgentDevice>(agentDeviceListener)));

                FireStateChanged(CommonLocalResources.CashServerStartup_WCFServicesStarting, 500);
                // Joins the background sync facade start. An address already in use is shown as
                // the network-port error and ends startup, while any other failure is rethrown.
                if (!configService.CashServerConfig.EnableExperimentalInternalApi && syncFacadeInitTask != null)
                {
                    try
                    {
                        syncFacadeInitTask.Wait(cancel);
                    }
                    catch (AggregateException aggregateException)
                    {
                        if (aggregateException.Flatten().InnerException is AddressAlreadyInUseException)
                        {
                            ShowErrorMessage(CommonUILocalResources.NetworkPortAlreadyInUseErrorMessage);
                            return false;
                        }
                        throw;
                    }
                }

                cancel.ThrowIfCancellationRequested();
                FireStateChanged(CommonLocalResources.CashServerStartup_AgentStarting, 500);
                try
                {
                    // Waits for the agent process that was started in parallel; an
                    // AggregateException here means it failed to start, and startup stops.
                    agentStartTask.Wait(cancel);
                }
                catch (AggregateException e)
                {
                    Log.Error("agentStartTask raised exception", e);
                    ShowErrorMessage(CommonUILocalResources.CannotStartDeviceProcess);
                    return false;
                }

                cancel.ThrowIfCancellationRequested();

                // A revision of -1 means the server entities have never been updated; the flag
                // later tells the backup restore whether this is an initial synchronization.
                bool shouldPerformInitialSynchronization = entitiesManager.ServerEntities.EntitiesUpdateRevision == -1;

                WaitForServerLoaded(cancel);
                cancel.ThrowIfCancellationRequested();
                FireStateChanged(CommonLocalResources.CashServerStartup_DBInitializing, 500);

                try
                {
                    InitEventsAndTransactionsDb(hasIncorrectShutdown);
                }
                catch (Exception e)
                {
                    Log.Error("Init events and transaction storage raised exception", e);
                    ShowErrorMessage(e.Message);
                    return false;
                }

                cancel.ThrowIfCancellationRequested();

                try
                {
                    InitLocalServices(hasIncorrectShutdown, cancel);
                }
                catch (Exception e)
                {
                    Log.Error("Init local services raised exception", e);
                    ShowErrorMessage(e.Message + " " + e.InnerException?.Message);
                    return false;
                }

                cancel.ThrowIfCancellationRequested();
                FireStateChanged(CommonLocalResources.ServerDataRequest, 500);

                // An out-of-date server version reported by the connection service stops startup
                // even though local services are already initialized.
                if (rmsConnectionService.ConnectionResult == ConnectionResult.INCORRECT_SERVER_VERSION)
                {
                    ShowErrorMessage(
                        CommonLocalResources.ServerVersionIsOutOfDate);
                    return false;
                }

                string syncMessage = mainCashService.IsMainCash
                    ? CommonLocalResources.CashServerStartup_FirstPersonalSessionsSynchronization_MainCash
                    : CommonLocalResources.CashServerStartup_FirstPersonalSessionsSynchronization_Terminal;
                FireStateChanged(syncMessage, 500);

                // Blocks until every singleton entity exists; on the main cash missing ones are
                // created, and elsewhere they must arrive through synchronization.
                EnsureSingletonInstancesCreatedAndSynchronized(cancel);

                servicesProvider.GetRequiredService<ICookingTimeService>().Init();
                servicesProvider.GetRequiredService<IUserService>().Init();
                servicesProvider.GetRequiredService<IAttendancesVerificationService>().Init();
                servicesProvider.GetRequiredService<ICashDrawersService>().Init();
                servicesProvider.GetRequiredService<IPayInOutService>().Init();

                cancel.ThrowIfCancellationRequested();

                cancel.ThrowIfCancellationRequested();
                servicesProvider.GetRequiredService<ILicensingService>().Init();

                cancel.ThrowIfCancellationRequested();

                servicesProvider.GetRequiredService<CompositeRepositoriesUpdateManager>().Init();

                // Polls every CheckServerStatusSleep until both the cafe setup and the corporate
                // settings are loaded, checking cancellation on each round.
                if (!configService.CafeSetup.IsLoaded || !FrontCorporatedProperties.IsCorporateSettingsLoaded)
                {
                    FireStateChanged(CommonLocalResources.LoadingCorporateSettings, 500);
                    while (!configService.CafeSetup.IsLoaded || !FrontCorporatedProperties.IsCorporateSettingsLoaded)
                    {
                        cancel.ThrowIfCancellationRequested();
                        System.Threading.Thread.Sleep(CheckServerStatusSleep);
                    }
                }

                cancel.ThrowIfCancellationRequested();

                // Report registration runs through the main thread dispatcher, and the background
                // pre-calculation of the full report starts from there.
                mainThreadDispatcher.Execute(InitializeReports);

                servicesProvider.GetRequiredService<ISearchService>().Init();
                servicesProvider.GetRequiredService<IEgaisProductsService>().Init();
                servicesProvider.GetRequiredService<EgaisProductEntitiesUpdateManager>().Init();
                servicesProvider.GetRequiredService<EgaisMarkStatesUpdateManager>().Init();
                servicesProvider.GetRequiredService<IPriceListService>().Init();
                servicesProvider.GetRequiredService<PriceListUpdater>().Init();
                if (mainCashService.IsMainCash)
                {
                    servicesProvider.GetRequiredService<StopListUpdateManager>().Init();
                }

                FireStateChanged(CommonLocalResources.CashServerStartup_SyncServerBackup, 500);
                // The extra callback lets the restore switch to a separate message when it takes
                // long.
                serverBackupService.RestoreIfNeeded(shouldPerformInitialSynchronization, () => FireStateChanged(CommonLocalResources.CashServerStartup_LongSyncServerBackup, 500), cancel);
                cancel.ThrowIfCancellationRequested();

                if (!InitOrderDependentServices())
                    return false;
                servicesProvider.GetRequiredService<IEgaisMarkUnsealService>().Init();

                cancel.ThrowIfCancellationRequested();

                servicesProvider.GetRequiredService<IBraratroCard51Service>().Init();
                servicesProvider.GetRequiredService<IBraratroCard51DiscountsCachingService>().Init();
                servicesProvider.GetRequiredService<IBraratroCard5MobileService>().Init();
                servicesProvider.GetRequiredService<ITapiMonitorService>().Init();
                servicesProvider.GetRequiredService<IKeyLockProcessorService>().Init();

                FireStateChanged(CommonLocalResources.CashServerStartup_PluginsLoading, 500);

                // Completes plugin loading by setting the API plugins from the earlier search,
                // then notifies plugins that the server has started.
                pluginsManager.SetApiPlugins(pluginsToLoad);
                cancel.ThrowIfCancellationRequested();

                pluginsManager.TryNotificateForCashServerStarted();
                cancel.ThrowIfCancellationRequested();
                CustomerDisplayDeviceHelper.ClearText();
                // Both front events are fired near the end, from flags captured at the start of
                // StartUp.
                if (hasIncorrectShutdown)
                {
                    Log.Error("Last time this terminal was shut down incorrectly");
                    frontEventsService.FireStartAfterIncorrectShutdown();
                }

                if (!isEntitiesStorageExist)
                {
                    Log.Info("Entities storage was created.");
                    frontEventsService.FireEntitiesStorageCreated();
                }

                RMS51399Helper.MoveDeviceSettingsToUpdateQueue();

                // Releases the agent device setup and any deferred device change handlers that are
                // waiting for loaded entities.
                loadEntitiesTcs.TrySetResult(true);

                cancel.ThrowIfCancellationRequested();
                // The running version is written to the database only once every earlier step has
                // passed.
                UpdateAppVersion();

                // Started is set only here. Every earlier return leaves the state at
                // Initializing.
                ServerState = ServerState.Started;
                FireStateChanged(CommonLocalResources.CashServerStartup_velvoBexStartUp, 500);
                cancel.ThrowIfCancellationRequested();
                return true;
            }
        }

        /// <summary>
        /// For each preserved database file, loads its upload queue items, saves them into the
        /// current storage and records a metric with the count. A file is deleted only after a
        /// successful restore; a file that fails is logged and kept.
        /// </summary>
        private void RestoreUploadQueueFromPreservedDatabases()
        {
            EntitiesStorage storage = ((EntitiesManager)(this.entitiesManager)).Storage;
            foreach (var preservedDbFile in FileSystemUtils.GetPreservedDatabaseFiles())
            {
                try
                {
                    var uploadQueueItems = EntitiesStorage.LoadAllUploadQueueItemsFromDatabase(preservedDbFile);
                    storage.SaveUploadQueueItems(uploadQueueItems, Array.Empty<int>());
                    Log.Info($"Successfully restored {uploadQueueItems.Count} upload queue items from {preservedDbFile}");
                    BrarovoMetrics.RecordWithTag("brarovo.upload_queue.restored_after_cache_reset", "brarovo.restored_items_count", uploadQueueItems.Count);
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to restore upload queue from preserved database file {preservedDbFile}", ex);
                    continue;
                }
                FileSystemUtils.DeletePreservedDatabaseFiles(preservedDbFile, Log);
            }
        }

        /// <summary>
        /// Обновляет версию fron-та в бд кассового сервера
        /// </summary>
        private void UpdateAppVersion()
        {
            // Throws when the stored database version differs from the code's current version. The
            // app version is rewritten only when it differs from
            // ServerInfo.LastLoadedAssemblyVersion, which StartUp set earlier.
            var storage = ((EntitiesManager)entitiesManager).Storage;
            DBAndAppVersion dbParams = storage.GetDbAndAppVersion();
            if (dbParams.Id != DBVersion.CurrentVersion)
            {
                //Такого не бывает. Проверка на всякий случай.
                throw new BrarovoException("DbVersion version not equal internal version!");
            }
            if (dbParams.AppVersion != ServerInfo.LastLoadedAssemblyVersion)
            {
                storage.SaveDbAndAppVersion(new DBAndAppVersion(DBVersion.CurrentVersion)
                {
                    AppVersion = ServerInfo.LastLoadedAssemblyVersion
                });
                Log.DebugFormat("App version in database changed from {0} to {1}.", dbParams.AppVersion, ServerInfo.LastLoadedAssemblyVersion);
            }
        }

        /// <summary>
        /// Passed as the callback to agentWrapper.Init; it schedules SetAgentDevices after entity
        /// loading completes, and does nothing once startup has been cancelled.
        /// </summary>
        private void OnAgentStarted(Task loadEntitiesTask, CancellationToken cancel)
        {
            if (cancel.IsCancellationRequested)
                return;

            //Нужно подождать, пока entities будут полностью готовы.
            loadEntitiesTask.ContinueWith(task => SetAgentDevices(), cancel);
        }

        /// <summary>
        /// Sets information about the send device to the agent
        /// We consider devices only with the current AgentId
        /// </summary>
        private void SetAgentDevices()
        {
            // Builds the full list of agent devices for this agent id, flags each one in the
            // devices service, then configures the agent with the whole list in one call.
            var agentDevices = entitiesManager.ServerEntities.GetAllNotDeleted<IAgentDevice>()
                        .Where(SendToEmbeddedAgent)
                        .Where(device => device.IsAgent)
                        .Select(device => new AgentDeviceItem(device.Id, device.AgentModel, device.Settings))
                        .ToList();

            agentDevices.ForEach(item => devicesService.SetIsAgentDevice(item.Id, true));

            agentWrapper.ConfigureDevices(agentDevices);
        }

        /// <summary>
        /// A device goes to the embedded agent only if it belongs to this agent id, is not a null
        /// driver, has a non-empty model and settings, and is not a virtual cash register.
        /// </summary>
        private bool SendToEmbeddedAgent(IAgentDevice device)
        {
            return device.AgentId == configService.CashServerConfig.AgentId &&
                   !device.IsNullDriver &&
                   !string.IsNullOrEmpty(device.AgentModel) &&
                   device.Settings != null &&
                   !(device is ICashRegister cashRegister && cashRegister.IsVirtual());
        }

        /// <summary>
        /// Ignores devices of other agents. A non-external device, or one already flagged as an
        /// agent device, triggers a full SetAgentDevices, and a non-external device flagged false
        /// is removed first. External devices are then added, set up or removed by event type, and
        /// an update of a deleted device counts as a removal.
        /// </summary>
        private void DeviceListChanged(EntityChangedEventArgs<IAgentDevice> obj)
        {
            var device = obj.Entity;
            if (device.AgentId != configService.CashServerConfig.AgentId) return;

            var agentFlag = devicesService.GetIsAgentDevice(device.Id);
            if (!device.IsExternal || (agentFlag.HasValue && agentFlag.Value))
            {
                if (agentFlag.HasValue && !agentFlag.Value)
                {
                    devicesService.Remove(device.Id);
                }
                //We consider devices only with the current AgentId
                SetAgentDevices();
            }
            if (device.IsExternal)
            {
                switch (obj.EventType)
                {
                    case EntityEventType.Created:
                        devicesService.Add(device);
                        break;
                    case EntityEventType.Updated:
                        if (device.Deleted)
                            devicesService.Remove(device.Id);
                        else
                            devicesService.Setup(device);
                        break;
                    case EntityEventType.Removed:
                        devicesService.Remove(device.Id);
                        break;
                }
            }
        }

        /// <summary>
        /// Run upgrade tool based on differences in versions between old and new.
        /// </summary>
        /// <returns> Number of last applied upgrade rule if upgrade tool was run seccessfully, null if we need to close</returns>
        private int? RunUpgradeToolIfRequired(string previousVersionString, string currentVersionString, int lastAppliedUpgradeRule)
        {
            // A missing or unparseable version on either side skips upgrading and returns the
            // tool's maximum rule number, which StartUp stores as the last applied rule.
            if (previousVersionString == null)
            {
                Log.DebugFormat("Previous version is null, upgrade skipped. Last applied upgrade rule number - '{0}'.", lastAppliedUpgradeRule);
                return GetMaxUpgradeRuleNumber();
            }

            if (currentVersionString == null)
            {
                Log.DebugFormat("Current version is null, upgrade skipped. Last applied upgrade rule number - '{0}'.", lastAppliedUpgradeRule);
                return GetMaxUpgradeRuleNumber();
            }

            BraratroVersion previousVersion;
            if (!BraratroVersion.TryParse(previousVersionString, out previousVersion))
            {
                Log.WarnFormat("Cannot parse previous version ({0}), upgrade skipped. Last applied upgrade rule number - '{1}'.", previousVersionString, lastAppliedUpgradeRule);
                return GetMaxUpgradeRuleNumber();
            }

            BraratroVersion currentVersion;
            if (!BraratroVersion.TryParse(currentVersionString, out currentVersion))
            {
                Log.WarnFormat("Cannot parse current version ({0}), upgrade skipped. Last applied upgrade rule number - '{1}'.", currentVersionString, lastAppliedUpgradeRule);
                return GetMaxUpgradeRuleNumber();
            }

            // A downgrade is refused with an error and null, which stops startup; equal versions
            // keep the stored rule number unchanged.
            if (currentVersion < previousVersion)
            {
                Log.ErrorFormat(
                    "Entities downgrade is not supported. Current version ({0}) is less than previous version ({1}). Last applied upgrade rule number - '{2}'.",
                    currentVersion,
                    previousVersion,
                    lastAppliedUpgradeRule);
                ShowErrorMessage(string.Format(CashServerLocalResources.ApplicationDowngradeIsNotSupportedErrorMessageFormat, previousVersionString, currentVersionString));
                Log.Error("Closing application because entities downgrade is not supported.");
                return null;
            }

            if (currentVersion == previousVersion)
            {
                Log.DebugFormat(
                    "Current version ({0}) equals previous version ({1}), upgrade skipped. Last applied upgrade rule number - '{2}'.",
                    currentVersion,
                    previousVersion,
                    lastAppliedUpgradeRule);
                return lastAppliedUpgradeRule;
            }

            // A zero rule number is corrected first. The upgrade then starts from the previous
            // version when no rule number is known and that version's Revision is not zero, and
            // from the rule number otherwise: rule 0 with revision 7 starts from the version, and
            // rule 45 starts from rule 45.
            lastAppliedUpgradeRule = FixupLastAppliedUpgradeRule(lastAppliedUpgradeRule, previousVersion);

            var startPoint = lastAppliedUpgradeRule <= 0 && previousVersion.Revision != 0
                ? new UpgradeStartPoint(previousVersion)
                : new UpgradeStartPoint(lastAppliedUpgradeRule);

            FireStateChanged(CommonLocalResources.UpgradingData, 500);

            var upgradeLogFileName = GetFileNameForUpgradeLog();

            Log.InfoFormat(
                "Start entities upgrade with upgrade tool. Previous version - '{0}', current version - '{1}', last applied upgrade rule number - '{2}'. Upgrade log file name - {3}.",
                previousVersion,
                currentVersion,
                lastAppliedUpgradeRule,
                upgradeLogFileName);

            return TryUpgradeEntities(upgradeLogFileName, startPoint);
        }
        /// <summary> Try upgrade entities with upgrade tool. </summary>
        /// <returns> Number of last applied upgrade rule if upgrade was successful, null if we need to close</returns>
        private int? TryUpgradeEntities(string logFileName, UpgradeStartPoint startPoint)
        {
            if (logFileName == null)
                throw new ArgumentNullException("logFileName");
            if (startPoint == null)
                throw new ArgumentNullException("startPoint");

            UpgradeResult upgradeResult;
            // Reads every saved front entity item as XML into upgrade tool entities; the tool logs
            // to its own file through TemporaryLoggerContext, which also forwards errors to the
            // main log.
            var entities = CreateEntities(((EntitiesManager)entitiesManager).Storage.GetXmlSavedFrontEntityItems());
            using (var loggerContext = new TemporaryLoggerContext(logFileName))
            {
                upgradeResult = Upgrader.Upgrade(entities, startPoint, HomePathHelper.HomePath, IxteMex.Api.Common.ServiceProviderFactory.PluginsPath, loggerContext.Logger);
            }

            // On failure nothing is saved and null is returned to stop startup. On success the
            // updated XML and the deleted ids are saved in one call, and the tool's current rule
            // number becomes the new last applied rule.
            if (!upgradeResult.IsSuccessful)
            {
                Log.ErrorFormat("Entities upgrade failed. See details in upgrade log ({0}).", logFileName);
                ShowErrorMessage(CashServerLocalResources.EntitiesUpgradeError);
                Log.Error("Closing application due to entities upgrade failure.");
                return null;
            }

            entitiesManager.FrontEntities.SaveUpgradedEntities(
                upgradeResult.UpdatedEntities.Select(e => (e.Id, e.Type, e.XmlText)).ToList(),
                upgradeResult.DeletedEntityIds);

            Log.Info("Entities upgrade completed successfully.");

            return upgradeResult.CurrentUpgradeRuleNumber;
        }

        private static IReadOnlyCollection<UpgradeTool.Core.Entities.Entity> CreateEntities(IEnumerable<FrontEntityItem> entities)
        {
            // ToArray parses every entity eagerly, so any XML error throws here, before the
            // upgrader runs.
            return entities.Select(entity => CreateEntities(entity, readerSettings)).ToArray();
        }

        /// <summary>
        /// CheckCharacters is off in the shared reader settings, so invalid XML characters are not
        /// rejected; a parse failure logs the entity id and rethrows.
        /// </summary>
        private static UpgradeTool.Core.Entities.Entity CreateEntities(FrontEntityItem entityItem, XmlReaderSettings readerSettings)
        {
            XElement content;
            try
            {
                using (var reader = XmlReader.Create(new StringReader(entityItem.Xml), readerSettings))
                {
                    content = XDocument.Load(reader).Root;
                }
            }
            catch (Exception)
            {
                Log.ErrorFormat("Failed to convert xml from FrontEntityItem '{0}'", entityItem.Id);
                throw;
            }

            return new UpgradeTool.Core.Entities.Entity(entityItem.Id, entityItem.Type, content);
        }

        private static int GetMaxUpgradeRuleNumber()
        {
            // Each call gets a new timestamped log file name for the tool's log.
            var upgradeLogFileName = GetFileNameForUpgradeLog();
            Log.DebugFormat("Start getting max upgrade rule number from upgrade tool. Upgrade log file name - {0}.", upgradeLogFileName);

            int maxUpgradeRuleNumber;
            using (var loggerContext = new TemporaryLoggerContext(upgradeLogFileName))
            {
                maxUpgradeRuleNumber = Upgrader.GetMaxUpgradeRuleNumber(loggerContext.Logger);
            }

            Log.DebugFormat("Upgrade tool returned max upgrade rule number {0}", maxUpgradeRuleNumber);

            return maxUpgradeRuleNumber;
        }

        private static int FixupLastAppliedUpgradeRule(int lastAppliedUpgradeRule, BraratroVersion previousVersion)
        {
            if (lastAppliedUpgradeRule != 0)
            {
                return lastAppliedUpgradeRule;
            }

            var upgradeRuleAddedVersion1 = BraratroVersion.Parse("5.3.2015.0");
            var upgradeRuleAddedVersion2 = BraratroVersion.Parse("5.4.1095.0");
            var upgradeRuleAddedVersion3 = BraratroVersion.Parse("5.5.5006.0");

            if (previousVersion < upgradeRuleAddedVersion1 || previousVersion >= upgradeRuleAddedVersion3)
            {
                Log.WarnFormat("Skipped fixing last applied upgrade rule number for version {0}", previousVersion);
                return lastAppliedUpgradeRule;
            }

            var newValue = previousVersion < upgradeRuleAddedVersion2 ? 42 : 43;

            Log.WarnFormat("Fixed last applied upgrade rule number for version {0} from 0 to {1}", previousVersion, newValue);

            return newValue;
        }

        private static string GetFileNameForUpgradeLog()
        {
            // The timestamp goes down to milliseconds and uses dots instead of colons in the time
            // part, so it forms a valid file name and separate calls rarely collide.
            return Path.Combine(HomePathHelper.LogsPath, string.Format("UpgradeLog_{0:yyyy-MM-dd HH.mm.ss.fff}.log", DateTime.Now));
        }

        /// <summary>
        /// Hangs on their child processes.
        /// </summary>
        private static void EliminateHangedChildProcesses()
        {
            // Kills any running process with one of these three names, not only children of this
            // process; the parent id is only logged. Failing to list processes skips the whole
            // step, and failing to kill one process is logged before the loop continues.
            string[] names = { "IxteMex.Api.Host", "Brarovo.CashServer.OutOfProcHost", "Brarovo.CashServer.OutOfProcHost.ConfigSwitchLauncher" };

            IReadOnlyCollection<Process> processes;
            try
            {
                processes = names.SelectMany(Process.GetProcessesByName).ToList();
            }
            catch (InvalidOperationException exception)
            {
                Log.Error($"Couldn't check for hanged child processes: {exception.Message}");
                return;
            }
            if (processes.IsEmpty())
            {
                return;
            }
            foreach (var process in processes)
            {
                try
                {
                    Log.Warn($"Trying to kill hanged child process {process.ProcessName} pid={process.Id} (parent={ProcessHelper.ParentProcessId(process)}) started at {process.StartTime:yyyy-MM-dd HH:mm:ss}");
                    process.Kill();
                    Log.Debug($"Hanged child process has been killed");
                }
                catch (Exception exception) when (exception is InvalidOperationException || exception is NotSupportedException || exception is System.ComponentModel.Win32Exception)
                {
                    Log.Warn($"Couldn't kill hanged child process", exception);
                }
            }
        }

        void EnsureSingletonInstancesCreatedAndSynchronized(CancellationToken cancel)
        {
            // Polls every MainCashConnectionWait, three seconds, until
            // CheckSingletonInstancesCreated succeeds; cancellation ends the wait with
            // OperationCanceledException.
            Log.Debug("Begin singleton entities synchronization..");

            while (!CheckSingletonInstancesCreated())
            {
                cancel.ThrowIfCancellationRequested();

                cancel.WaitHandle.WaitOne(MainCashConnectionWait);
                cancel.ThrowIfCancellationRequested();
            }

            Log.Debug("End singleton entities synchronization");
        }

        private bool CheckSingletonInstancesCreated()
        {
            // Every singleton id must already be among the front entities. On the main cash a
            // missing one is created, and because All stops at the first false, a creation that
            // fails is retried on the next poll.
            return SynchronizedSingletonTypes
                .All(x =>
                    entitiesManager.FrontEntities.Contains(x.Key) ||
                    mainCashService.IsMainCash && TryCreateSingletonInstace(x.Value));
        }

        /// <summary>
        /// A lockable instance is saved only while a freshly acquired lock succeeds, with the
        /// locked objects passed to Save, and a failed lock returns false so the caller retries;
        /// other instances are saved without a lock.
        /// </summary>
        private static bool TryCreateSingletonInstace<T>(Func<T> singletonInstanceFabric)
            where T: ISynchronizedFrontEntity
        {
            var instance = singletonInstanceFabric();
            if (instance is ILockable sleectedInstance)
            {
                using (var _ = sleectedInstance.GetNewLockSilent())
                {
                    if (!_.IsSuccessLock)
                        return false;

                    instance.Save(_.LockedObjects);
                    return true;
                }
            }

            instance.Save();
            return true;
        }

        private static void CreateReportFoldersIfNeed()
        {
            // CreateDirectory leaves existing directories as they are, so this runs on every start
            // without checking first.
            Directory.CreateDirectory(HomePathHelper.ReportTemplatesPath);
            Directory.CreateDirectory(HomePathHelper.ReportDefaultTemplatesPath);
            Directory.CreateDirectory(HomePathHelper.ReportDictionariesPath);
        }

        #endregion

        #region

        /// <summary>
        /// Cancels startup before taking startSyncObj, so a StartUp holding that lock observes
        /// cancellation and releases it. When the server is already stopping or stopped, only the
        /// entities manager is disposed. Otherwise the state moves to Stopping, the shared
        /// disposables and the upload service are disposed, and the state ends at Stopped with
        /// plugins marked as unloaded.
        /// </summary>
        public void Shutdown()
        {
            lock (stopSyncObj)
            {
                startupCts.Cancel(); // We are able to Cancel startup right now
                switch (ServerState)
                {
                case ServerState.Stopping:
                case ServerState.Stopped:
                    entitiesManager.Dispose();
                    return;
                }

                lock (startSyncObj)
                {
                    var sw = Stopwatch.StartNew();
                    Log.Info("Shutdown started...");
                    ServerState = ServerState.Stopping;
                    CustomerDisplayDeviceHelper.ClearText();

                    disposables.Dispose();

                    UpdateTasksQueueManager?.Dispose();

                    ServerState = ServerState.Stopped;
                    ServerInfo.IsPluginsLoaded = false;
                    Log.InfoFormat("Shutdown finished at {0} ms", sw.ElapsedMilliseconds);
                }
            }
        }

        public ServerState ServerState
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Writes a delimited block with the version, the commit hash or "custom" when there is
        /// none, the process id and start time, environment versions, the time zone with its
        /// current UTC offset in hours and minutes, and the culture.
        /// </summary>
        public void FlushVersionsToLog()
        {
            var currentProcess = Process.GetCurrentProcess();
            var mainVersion = EnvironmentHelper.GetMainVersion();
            var commitHash = EnvironmentHelper.GetCommitHash() ?? "custom";
            Log.Info("=======================================================================================================");
            Log.InfoFormat("{0} ver. {1} ({2}) pid={3} started at {4:yyyy-MM-dd HH:mm:ss}.",
                GetType().Name, mainVersion, commitHash, currentProcess.Id, currentProcess.StartTime);
            Log.InfoFormat(EnvironmentHelper.GetEnvironmentVersionsString());

            var timeZoneInfo = TimeZoneInfo.Local;

            var currentTimeZoneOffsetString = timeZoneInfo.GetUtcOffset(DateTime.Now).ToString(@"hh\:mm");
            Log.InfoFormat("Current time zone is {0} ({1}) with effective UTC offset {2}", timeZoneInfo.DisplayName, timeZoneInfo.Id, currentTimeZoneOffsetString);
            Log.InfoFormat("Current culture info: {0}", configService.CashServerConfig.LocalizationCultureInfo);

            Log.Info("=======================================================================================================");
        }

        /// <summary>
        /// Shutdown runs first, so the sync facade is disposed after the other resources.
        /// </summary>
        public void Dispose()
        {
            Shutdown();
            syncFacadeDisposeAction?.Invoke();
        }

        /// <summary>
        /// Poll interval for the server status wait and the corporate settings wait.
        /// </summary>
        private static readonly TimeSpan CheckServerStatusSleep = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Retry interval for lock acquisition and for the singleton entity wait.
        /// </summary>
        private static readonly TimeSpan MainCashConnectionWait = TimeSpan.FromSeconds(3);
        private static readonly log4net.ILog Log = Framework.Common.ILoggingFactoryExtensions.GetLogger<CashServer>(LogFactory.Instance);

        /// <summary>
        /// Maps each singleton's fixed instance id to a factory; CheckSingletonInstancesCreated
        /// looks up the id and, on the main cash, calls the factory to create a missing instance.
        /// </summary>
        private static readonly Dictionary<Guid, Func<ISynchronizedFrontEntity>> SynchronizedSingletonTypes = new Dictionary<Guid, Func<ISynchronizedFrontEntity>>
        {
            {CafeSessions.InstanceId,                     () => new CafeSessions()},
            {OperationalDay.InstanceId,                   () => new OperationalDay()},
            {PersonalSessions.InstanceId,                 () => new PersonalSessions()},
            {PersonalSettings.InstanceId,                 () => new PersonalSettings()},
            {SubstitutionCards.InstanceId,                () => new SubstitutionCards()},
            {FrontCommonSettings.InstanceId,              () => new FrontCommonSettings()},
            {WaiterDebt.InstanceId,                       () => new WaiterDebt()},
            {CashDrawersMapping.InstanceId,               () => new CashDrawersMapping()},
            {EgaisUnsealProducts.InstanceId,              () => new EgaisUnsealProducts()},
            {Data.Deliveries.FrontDeliverySettings.InstanceId, () => new Data.Deliveries.FrontDeliverySettings()},
            {FrontGroupSettings.InstanceId,               () => new FrontGroupSettings()}
        };

        /// <summary>
        /// Shared by CreateEntities for every saved entity XML; comments, processing instructions
        /// and whitespace are dropped, and the StringReader is closed together with the reader.
        /// </summary>
        private static readonly XmlReaderSettings readerSettings =
            new XmlReaderSettings
            {
                CheckCharacters = false,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                IgnoreWhitespace = true,
                CloseInput = true
            };

        /// <summary>
        /// Builds a separate log4net repository for the upgrade tool. All levels go to the given
        /// file, and Error and above are also forwarded to the appenders of the parent of this
        /// class's logger, so failures appear in the main log too. Dispose detaches those forwarded
        /// appenders before shutting the repository down, so the shared appenders are not closed
        /// with it.
        /// </summary>
        private sealed class TemporaryLoggerContext : IDisposable
        {
            private readonly log4net.Repository.ILoggerRepository repository;
            private readonly log4net.Appender.ForwardingAppender forwardingCashServerAppender;

            public TemporaryLoggerContext(string fileName)
            {
                if (fileName == null)
                    throw new ArgumentNullException("fileName");

                var layout = new log4net.Layout.PatternLayout("[%date{yyyy-MM-dd HH:mm:ss,fff}] %5p [%2t] [%type{1}:%M] - %m%n");
                layout.ActivateOptions();

                // ExclusiveLock keeps the file open for this context, and ImmediateFlush writes
                // each entry as soon as it is logged.
                var appender = new log4net.Appender.FileAppender
                {
                    AppendToFile = true,
                    Encoding = Encoding.UTF8,
                    File = fileName,
                    ImmediateFlush = true,
                    Threshold = log4net.Core.Level.All,
                    LockingModel = new log4net.Appender.FileAppender.ExclusiveLock(),
                    Layout = layout
                };

                appender.ActivateOptions();

                forwardingCashServerAppender = new log4net.Appender.ForwardingAppender
                {
                    Threshold = log4net.Core.Level.Error
                };

                var cashServerLogImpl = ((log4net.Repository.Hierarchy.Logger)Log.Logger);
                foreach (log4net.Appender.IAppender appender_ in cashServerLogImpl.Parent.Appenders)
                {
                    forwardingCashServerAppender.AddAppender(appender_);
                }
                forwardingCashServerAppender.ActivateOptions();

                // A unique repository name keeps each context separate from the main configuration
                // and from other contexts.
                repository = log4net.LogManager.CreateRepository(Guid.NewGuid().ToString());
                var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)repository;
                hierarchy.Root.AddAppender(appender);
                hierarchy.Root.AddAppender(forwardingCashServerAppender);
                hierarchy.Root.Level = log4net.Core.Level.All;
                hierarchy.Configured = true;

                Logger = new log4net.Core.LogImpl(hierarchy.Root);
            }

            public log4net.ILog Logger { get; }

            public void Dispose()
            {
                foreach (log4net.Appender.IAppender appender in forwardingCashServerAppender.Appenders.ToArray())
                {
                    forwardingCashServerAppender.RemoveAppender(appender);
                }
                repository.Shutdown();
            }
        }
    }
}
