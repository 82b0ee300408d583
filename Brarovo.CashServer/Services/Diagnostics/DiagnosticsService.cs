using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using log4net;

namespace Brarovo.CashServer.Services.Diagnostics
{
    /// <summary>
    /// The cash server's diagnostics: whether its setup lets it be used, the diagnostic checks'
    /// messages, and the restart and shutdown requests the hosting program carries out.
    /// </summary>
    internal sealed class DiagnosticsService : IDiagnosticsService, IDisposable
    {
        /// <summary>
        /// How often the checks run. A choice (no file gives it): often enough that a problem shows
        /// within minutes; the message service reissues a repeated message only hourly.
        /// </summary>
        private static readonly TimeSpan CheckPeriod = TimeSpan.FromMinutes(5);

        /// <summary>The sender the cash server's own messages carry.</summary>
        private const string Sender = "velvoBex";

        private readonly ILog log = LogFactory.Instance.GetLogger<DiagnosticsService>();
        private readonly ISerializableConfigService configService;
        private readonly IRmsConnectionService rmsConnectionService;
        private readonly IEntitiesManager entitiesManager;
        private readonly ILocalDevicesService localDevicesService;
        private readonly IReadOnlyList<IDiagnosticChecker> checkers = new IDiagnosticChecker[] { new DatabaseSizeChecker() };
        private readonly ReplaySubject<IReadOnlyCollection<DiagnosticMessage>> diagnosticMessages = new ReplaySubject<IReadOnlyCollection<DiagnosticMessage>>(1);
        private IDisposable checksSubscription;

        public DiagnosticsService(ISerializableConfigService configService, IRmsConnectionService rmsConnectionService,
            IEntitiesManager entitiesManager, ILocalDevicesService localDevicesService)
        {
            this.configService = configService;
            this.rmsConnectionService = rmsConnectionService;
            this.entitiesManager = entitiesManager;
            this.localDevicesService = localDevicesService;
        }

        public event RestartRequiredEventHandler RestartRequired;

        public event ShutdownRequiredEventHandler ShutdownRequired;

        public IObservable<IReadOnlyCollection<DiagnosticMessage>> DiagnosticMessages => diagnosticMessages;

        /// <summary>Runs the checks now and then every <see cref="CheckPeriod"/>.</summary>
        public void Init()
        {
            checksSubscription = Observable.Timer(TimeSpan.Zero, CheckPeriod).Subscribe(_ => RunChecks());
        }

        public void Dispose()
        {
            checksSubscription?.Dispose();
            diagnosticMessages.OnCompleted();
        }

        /// <summary>
        /// Each check's finding other than a notification becomes a message (keyed by the checker);
        /// an error one stops the application.
        /// </summary>
        private void RunChecks()
        {
            var messages = new List<DiagnosticMessage>();
            foreach (var checker in checkers)
            {
                try
                {
                    var result = checker.Execute();
                    if (result.Type == MessageType.Notification)
                        continue;
                    log.Warn(result.LogText);
                    messages.Add(new DiagnosticMessage(result.MessageText, Sender, checker.GetType().Name, result.Type));
                    if (result.Type == MessageType.Error)
                        ShutdownRequired?.Invoke(result.LogText);
                }
                catch (Exception e)
                {
                    log.Error($"Diagnostic check {checker.GetType().Name} failed.", e);
                }
            }
            diagnosticMessages.OnNext(messages);
        }

        public bool CanUseApplication(out string message)
        {
            var status = GetSetupStatus();
            message = status == CashServerSetupStatus.Normal ? null : status.GetTextDescription();
            return status == CashServerSetupStatus.Normal;
        }

        /// <summary>
        /// The first thing missing, in the order the cash server needs them: its registration and
        /// licence on the server, a server of its version, the server's entities, then the local
        /// terminal's group, its tables and its default table.
        /// </summary>
        public CashServerSetupStatus GetSetupStatus()
        {
            var connectionResult = rmsConnectionService.ConnectionResult;
            if (!configService.CashServerConfig.TerminalRegistered || connectionResult == ConnectionResult.TERMINAL_NOT_REGISTERED)
                return CashServerSetupStatus.TerminalNotRegistered;
            if (connectionResult == ConnectionResult.WAITING_LICENSE)
                return CashServerSetupStatus.WaitingForLicense;
            if (connectionResult == ConnectionResult.INCORRECT_SERVER_VERSION)
                return CashServerSetupStatus.ServerVersionMismatch;
            if (entitiesManager.ServerEntities.EntitiesUpdateRevision < 0)
                return CashServerSetupStatus.LocalDataProcessing;

            // The local terminal is known once the local devices have taken it from a valid group.
            var group = localDevicesService.LocalTerminal == null ? null : localDevicesService.GetSectionForLocalTerminal()?.Group;
            if (group == null)
                return CashServerSetupStatus.GroupNotDefine;
            if (!group.RestaurantSections.Any(section => section.Tables.Any()))
                return CashServerSetupStatus.NoTablesDefined;
            if (group.DefaultTable == null)
                return CashServerSetupStatus.DefaultTableNotDefined;
            return CashServerSetupStatus.Normal;
        }

        public void ResetTerminalSynchronization()
        {
            ResetTerminalSynchronization("Terminal synchronization reset");
        }

        /// <summary>Restarts at once with the argument that has the new instance drop the entities storage.</summary>
        public void ResetTerminalSynchronization(string reason)
        {
            log.Info("Reset terminal synchronization: " + reason);
            RestartRequired?.Invoke(reason, GlobalConsts.ResetTerminalSynchronizationArgumentName);
        }

        public void RestartCrashedApplication(int exitCode)
        {
            RestartApplication($"Application crashed with exit code {exitCode}", false);
        }

        /// <summary>
        /// With the auto-restart timeout the request is raised once the warning of the remaining time
        /// (<see cref="GlobalConsts.AutoRestartWarningMessageTimeout"/>) has run out.
        /// </summary>
        public void RestartApplication(string reason, bool useAutoRestartTimeout = true)
        {
            log.Info("Restart required: " + reason);
            if (!useAutoRestartTimeout)
            {
                RestartRequired?.Invoke(reason, null);
                return;
            }
            Task.Delay(GlobalConsts.AutoRestartWarningMessageTimeout).ContinueWith(_ => RestartRequired?.Invoke(reason, null));
        }
    }
}
