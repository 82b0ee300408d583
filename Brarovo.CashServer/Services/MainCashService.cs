using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Src;
using Brarovo.Data;
using ITerminal = Brarovo.CashServer.Services.Data.ITerminal;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Local view of the main cash: the current group's main terminal, its agent and cash
    /// registers, rebuilt whenever the group, a terminal or an agent changes; and the link to it,
    /// lost on a failed request (<see cref="SwitchToOffline"/>) and regained on a successful ping.
    /// </summary>
    internal sealed class MainCashService : ServiceBase, IMainCashService, IDisposable
    {
        /// <summary>
        /// The licence module of standby terminals. No file numbers it; the number is a choice.
        /// </summary>
        private const int StandbyTerminalsModuleId = 21150101;

        private readonly IConfigService configService;
        private readonly IEntitiesManager entitiesManager;
        private readonly INetworkingService networkingService;
        private readonly IServiceCaller serviceCaller;
        private readonly IServiceProvider serviceProvider;
        private readonly IFrontEventsService frontEventsService;
        private readonly Subject<Unit> mainCashAffectingSettingsChanged = new Subject<Unit>();
        private readonly object syncObj = new object();
        private IDisposable subscription;
        private bool isMainCashConnected = true;
        private TimeStamp onlineSince = TimeStamp.GetOldestTime();

        public MainCashService(IConfigService configService, IEntitiesManager entitiesManager, INetworkingService networkingService,
            IServiceCaller serviceCaller, IFrontEventsService frontEventsService,
            IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.networkingService = networkingService;
            this.serviceCaller = serviceCaller;
            // The upload queue is taken when a group is sent: it loads with the cash server's config,
            // which the cash server reads after the services are built.
            this.serviceProvider = serviceProvider;
            this.frontEventsService = frontEventsService;
            CashRegisters = Array.Empty<ICashRegister>();
        }

        public bool IsMainCash { get; private set; }
        public bool IsMainCashPresent => MainCashAgent != null;
        public IAgent MainCashAgent { get; private set; }
        public IReadOnlyList<ICashRegister> CashRegisters { get; private set; }
        public ICashRegister DefaultCashRegister { get; private set; }
        public IPointOfSale DefaultPointOfSale { get; private set; }
        public bool IsInitialized { get; private set; }
        public bool HasStandbyTerminals => ServiceFactory.Instance.License.IsModulePresent(StandbyTerminalsModuleId);
        public bool IsConnected => IsMainCash || isMainCashConnected;

        public event EventHandler<MainCashConnectionStatusChangedEventArgs> OnMainCashConnectionStatusChanged;

        /// <summary>Emits when the main terminal or the standby terminals of the group change.</summary>
        public IObservable<Unit> MainCashAffectingSettingsChanged => mainCashAffectingSettingsChanged;

        /// <summary>
        /// The reachable adjacent agents that are main cash of some group or a terminal of the
        /// current group, on every change of agents or groups.
        /// </summary>
        public IObservable<IReadOnlyCollection<IAgent>> AdjacentMainCashAgentsAndCurrentGroupAgentsChanges =>
            networkingService.AdjacentAgentsChangesWhenAgentOrGroupChanged.Select(agents =>
            {
                var agentIds = new HashSet<Guid>(GetMainTerminalAgentIds());
                configService.Group.Current.RestaurantSections.SelectMany(section => section.Terminals).ForEach(terminal => agentIds.Add(terminal.AgentId));
                return (IReadOnlyCollection<IAgent>)agents.Where(agent => agentIds.Contains(agent.Id)).ToList();
            });

        public void Init()
        {
            subscription = Observable
                .Merge(configService.Group.ChangesObservable, BatchServerEntityChanged.GetObservable<IGroup, IAgent>())
                .StartWith(Unit.Default)
                .Where(_ => configService.Group.IsValid)
                .Subscribe(_ => Update());
            IsInitialized = true;
        }

        public void Dispose() => subscription?.Dispose();

        private void Update()
        {
            var group = configService.Group.Current;
            var mainTerminal = group.MainTerminal;
            var oldAgentId = MainCashAgent?.Id;
            IsMainCash = mainTerminal != null && mainTerminal.AgentId == configService.CashServerConfig.AgentId;
            MainCashAgent = mainTerminal == null ? null : entitiesManager.ServerEntities.TryGet<IAgent>(mainTerminal.AgentId);
            // The main cash's points of sale: those whose register stands on the main terminal's agent.
            var pointsOfSale = group.PointsOfSale.Where(pos => pos.CashRegister != null && pos.CashRegister.AgentId == mainTerminal?.AgentId).ToList();
            CashRegisters = pointsOfSale.Select(pos => pos.CashRegister).ToList();
            DefaultPointOfSale = pointsOfSale.FirstOrDefault(pos => pos.IsDefault) ?? pointsOfSale.FirstOrDefault();
            DefaultCashRegister = DefaultPointOfSale?.CashRegister;
            if (oldAgentId != MainCashAgent?.Id)
                Log.Info($"Main cash: {MainCashAgent?.Name ?? "none"}, this terminal is{(IsMainCash ? "" : " not")} the main cash.");
            mainCashAffectingSettingsChanged.OnNext(Unit.Default);
        }

        public bool SwitchToOffline(TimeStamp requestTime)
        {
            if (IsMainCash)
                return true;
            lock (syncObj)
            {
                if (!isMainCashConnected)
                    return true;
                // A request started before the link was last regained failed on the old link: the
                // caller retries instead of going offline.
                if (requestTime < onlineSince)
                    return false;
                isMainCashConnected = false;
            }
            Log.Warn("Main cash connection lost.");
            OnMainCashConnectionStatusChanged?.Invoke(this, new MainCashConnectionStatusChangedEventArgs(false));
            return true;
        }

        public void SwitchToOnline()
        {
            lock (syncObj)
            {
                if (isMainCashConnected)
                    return;
                isMainCashConnected = true;
                onlineSince = TimeStamp.Now();
            }
            Log.Info("Main cash connection restored.");
            OnMainCashConnectionStatusChanged?.Invoke(this, new MainCashConnectionStatusChangedEventArgs(true));
        }

        /// <summary>Pings the agent's cash server at its operable address.</summary>
        public bool IsTerminalAvailable(IAgent agent)
        {
            var address = networkingService.GetAgentAddress(agent);
            if (address == null)
                return false;
            try
            {
                serviceCaller.CallRemoteService<IMainCashInfoService>(address, service => service.Ping(agent.Id)).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception e) when (e is TimeoutException || e is BrarovoCommunicationException)
            {
                Log.Debug($"Terminal {agent.Name} ({agent.Id}) is not available: {e.Message}");
                return false;
            }
        }

        public IEnumerable<IAgent> GetAdjacentMainCashAgents()
        {
            var localAgentId = configService.CashServerConfig.AgentId;
            return entitiesManager.ServerEntities.TryGetByIds<IAgent>(GetMainTerminalAgentIds().Where(id => id != localAgentId).ToList());
        }

        public IAgent TryGetMainCashAgent(IGroup group)
        {
            var mainTerminal = group?.MainTerminal;
            return mainTerminal == null ? null : entitiesManager.ServerEntities.TryGet<IAgent>(mainTerminal.AgentId);
        }

        /// <summary>
        /// The new main terminal leaves the standby terminals and the old one takes its place
        /// there; the group is sent to the server at once and the change is logged as a front event.
        /// </summary>
        public void ChangeMainTerminal(Group group, ITerminal oldMainTerminal, ITerminal newMainTerminal, IUser user)
        {
            var newTerminal = newMainTerminal.ConvertTo();
            group.StandbyTerminals.RemoveAll(terminal => terminal.Id == newTerminal.Id);
            if (oldMainTerminal != null)
                group.StandbyTerminals.Add(oldMainTerminal.ConvertTo());
            group.MainTerminal = newTerminal;
            serviceProvider.GetRequiredService<IRmsUploadService>().SendEntitiesSync(new[] { group });
            frontEventsService.FireGroupMainTerminalChanged(group.Id, oldMainTerminal, newMainTerminal, user);
        }

        public void CheckMainCashConnected()
        {
            if (IsMainCash)
                return;
            var requestTime = TimeStamp.Now();
            var agent = MainCashAgent;
            if (agent != null && IsTerminalAvailable(agent))
                SwitchToOnline();
            else
                SwitchToOffline(requestTime);
        }

        private IEnumerable<Guid> GetMainTerminalAgentIds() =>
            entitiesManager.ServerEntities.GetAllNotDeleted<IGroup>(group => group.MainTerminal != null)
                .Select(group => group.MainTerminal.AgentId)
                .Distinct();
    }
}
