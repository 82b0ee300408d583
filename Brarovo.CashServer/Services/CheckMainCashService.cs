/*
 * Runs on a timer every three seconds against the main terminal, or on the main terminal itself
 * resets the order counter when the last cafe session is removed. While either check flag is set,
 * a tick compares plugin sets and routines with the main terminal and raises the matching event on
 * a mismatch. Once both flags are clear, a tick only pings. A connection or communication failure
 * sets both flags again and switches to offline, so both comparisons repeat on the next successful
 * tick. Dispose releases whichever of the timer or subscription Init created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Src;
using System.Reactive.Linq;

namespace Brarovo.CashServer.Services
{
    internal sealed class CheckMainCashService : ServiceBase, ICheckMainCashService, IInitable, IDisposable
    {
        private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Static, so every instance shares both flags. Both start true, so the first tick runs
        /// both comparisons.
        /// </summary>
        private static bool needPluginsCheck = true;
        private static bool needRoutineCheck = true;
        /// <summary>
        /// The getter is true while either check is pending. The setter assigns both flags, which
        /// re-arms both checks at once after a failure.
        /// </summary>
        private static bool NeedCheck
        {
            get { return needPluginsCheck || needRoutineCheck; }
            set { needPluginsCheck = needRoutineCheck = value; }
        }

        public event EventHandler<EventArgs<string>> OnIncompatibleWithMainCashPlugins;
        public event EventHandler OnIncompatibleWithMainCashRoutine;

        private IConfigService configService;
        private IMainCashService mainCashService;
        private IMainCashInfoService mainCashInfoService;
        private IEntitiesManager entitiesManager;
        private ICashServer cashServer;
        private IDisposable resetOrderNumberSubscription;

        private Timer checkTimer;

        private readonly object checkMainCashGate;

        public CheckMainCashService(IConfigService configService,
            IMainCashService mainCashService,
            IMainCashInfoService mainCashInfoService,
            IEntitiesManager entitiesManager,
            ICashServer cashServer,
            IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.configService = configService;
            this.mainCashService = mainCashService;
            this.mainCashInfoService = mainCashInfoService;
            this.entitiesManager = entitiesManager;
            this.cashServer = cashServer;

            checkMainCashGate = new object();
        }

        public void Init()
        {
            if (mainCashService.IsMainCash)
            {
                // The config setting is read per event, so changing it takes effect without
                // resubscribing.
                resetOrderNumberSubscription = entitiesManager.FrontEntities.GetObserverableFor<ICafeSession>().Where(e => e.EventType == EntityEventType.Removed && configService.ResetOrdersCounterAfterCafeSessionClose).Subscribe(deletedSession =>
                {
                    var sessions = entitiesManager.FrontEntities.GetAll<ICafeSession>();
                    var anySession = sessions.Any();
                    // The counter is reset only when GetAll returns no session. Otherwise the
                    // remaining sessions are logged and the counter is kept.
                    if (anySession)
                    {
                        Log.Debug(
                            $"Cafe session #{deletedSession.Entity.Number} ({deletedSession.Entity.Id}) has been " +
                            $"closed, but order counter will not be reset, because there are {sessions.Count} another sessions: " +
                            $"{sessions.Select(s => $"#{s.Number} ({s.Id}) opened {s.OpenDate} on “{s.CashRegister.FriendlyName}” ({s.CashRegister.Id})").Join(", ")}");
                    }
                    else
                    {
                        mainCashInfoService.ResetOrderCounter();
                    }
                });
            }
            else
            {
                // A zero due time makes the first check fire immediately. The main agent is passed
                // as timer state and cast back in CheckMainCash.
                checkTimer = new Timer(CheckMainCash, mainCashService.MainCashAgent, TimeSpan.Zero, CheckInterval);
            }
        }

        public void Dispose()
        {
            if (checkTimer != null)
            {
                checkTimer.Dispose();
                checkTimer = null;
            }

            if (resetOrderNumberSubscription != null)
            {
                resetOrderNumberSubscription.Dispose();
                resetOrderNumberSubscription = null;
            }
        }

        private void CheckMainCash(object state)
        {
            // Timer callbacks can overlap on pool threads when a check outlasts the interval. A
            // tick that finds the gate taken is skipped rather than queued.
            if (!Monitor.TryEnter(checkMainCashGate))
            {
                return;
            }

            // The timestamp is taken before any remote call, so the offline switch records when
            // the failing attempt began.
            var switchToOfflineDt = TimeStamp.Now();
            try
            {
                var mainCashAgent = (IAgent)state;
                // On a tick that runs the checks, no ping is sent. The check calls take its place.
                if (NeedCheck)
                {
                    CheckPlugins();
                    CheckRoutine();
                }
                else
                {
                    mainCashInfoService.Ping(mainCashAgent.Id);
                }
            }
            catch (Exception e) when (e is FrontConnectionException || e is BrarovoCommunicationException)
            {
                // Other exception types are not caught here, but finally still releases the gate.
                NeedCheck = true;
                Log.Debug("Exception on ping: " + e.Message);
                mainCashService.SwitchToOffline(switchToOfflineDt);
            }
            finally
            {
                Monitor.Exit(checkMainCashGate);
            }
        }

        private void CheckPlugins()
        {
            if (configService.CashServerConfig.IgnoreFrontVersionCheck)
            {
                // The setting marks the plugin check as settled without comparing anything.
                needPluginsCheck = false;
                return;
            }

            // With no subscriber the check is dropped until the next lost connection, so the ping
            // still runs and a lost main terminal is still noticed.
            if (!needPluginsCheck || OnIncompatibleWithMainCashPlugins == null)
            {
                needPluginsCheck = false;
                return;
            }

            var serverInfo = cashServer.ServerInfo;

            string error;
            if (!CheckPlugins(mainCashInfoService.GetMainCashPluginSet(), serverInfo.LoadedPlugins, out error))
            {
                OnIncompatibleWithMainCashPlugins(this, new EventArgs<string>(error));
            }

            // The flag is cleared whether or not a mismatch was found, so the event fires at most
            // once per connection.
            needPluginsCheck = false;
        }

        private static bool CheckPlugins(List<string> remotePluginSet, List<string> localPluginSet, out string error)
        {
            error = null;

            // If both sides are null, the plugin sets count as compatible.
            if (remotePluginSet == null && localPluginSet == null)
            {
                return true;
            }

            List<string> result;
            // If only one side is null, every plugin on the other side counts as a difference. For
            // example, remote null and local [A, B] gives [A, B]. An empty non-null list gives no
            // differences and passes.
            if (remotePluginSet == null)
                result = localPluginSet;
            else if (localPluginSet == null)
                result = remotePluginSet;
            else
                result = remotePluginSet.Except(localPluginSet).Union(localPluginSet.Except(remotePluginSet)).ToList();

            if (result.Count == 0)
            {
                return true;
            }

            // Each differing plugin name goes on its own line inside the localized message.
            error = string.Format(IxteMex.Localization.Resources.CommonLocalResources.IncompatibleWithMainCashPluginsSet,
                result.Aggregate(new StringBuilder(), (sb, s) => sb.AppendLine(s)));

            return false;
        }

        private void CheckRoutine()
        {
            if (!needRoutineCheck)
            {
                return;
            }

            if (OnIncompatibleWithMainCashRoutine == null)
            {
                needRoutineCheck = false;
                return;
            }

            // A null result means the remote routine is unknown. The flag stays set, so the
            // comparison is retried on the next tick.
            var check = CheckRoutine(mainCashInfoService.GetMainCashRoutine(), configService.Routine);
            if (check == null)
            {
                return;
            }

            if (!check.Value)
            {
                OnIncompatibleWithMainCashRoutine(this, EventArgs.Empty);
            }

            // The flag is cleared only after a definite comparison, matching or not.
            needRoutineCheck = false;
        }

        private static bool? CheckRoutine(string remoteRoutine, CashServerRoutine localRoutine)
        {
            // A null or empty remote value gives null. Otherwise the result is true only when it
            // equals the local routine's ToString.
            return string.IsNullOrEmpty(remoteRoutine) ? null : remoteRoutine == localRoutine.ToString();
        }
    }
}
