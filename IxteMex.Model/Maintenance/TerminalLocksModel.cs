/*
 * Maintenance model for one terminal's locks. It takes a terminal, an optional agent and the ids
 * of the entities it locks. At construction it builds a newline-separated text of at most ten
 * entity descriptions. It also exposes the terminal name, the agent's addresses and a nullable
 * bindable IsAvailable flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;
using Brarovo.Framework.Common;
using System.Windows;

namespace IxteMex.Model.Maintenance
{
    internal sealed class TerminalLocksModel : ModelBase<TerminalLocksModel>, ITerminalLocksModel
    {
        /// <summary>
        /// Caps how many descriptions go into EntityDescriptions; further entities are left out of
        /// the text.
        /// </summary>
        private const int MaxEntityDescriptionsCount = 10;

        public TerminalLocksModel(ITerminal terminal, IAgent agent, IReadOnlyCollection<Guid> lockedEntityIds, bool isMainCash)
        {
            if (terminal == null)
                throw new ArgumentNullException("terminal");

            if (lockedEntityIds == null)
                throw new ArgumentNullException("lockedEntityIds");

            Terminal = terminal;
            // Agent is not checked and may be null; AgentAddresses allows for that.
            Agent = agent;
            LockedEntityIds = lockedEntityIds;
            IsMainCash = isMainCash;
            // Drops ids with no front entity, and entities whose description is null, before
            // applying the cap. For example, 12 ids with 3 unresolved give 9 lines. The text is
            // computed once and does not follow later changes.
            EntityDescriptions = lockedEntityIds
                .Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id))
                .Where(entity => entity != null)
                .Select(entity => Services.Locks.TryGetEntityDescription(entity, Log))
                .Where(description => description != null)
                .Take(MaxEntityDescriptionsCount)
                .Join(Environment.NewLine);
        }

        public ITerminal Terminal { get; }

        public IAgent Agent { get; }

        public bool IsMainCash { get; }

        public string EntityDescriptions { get; }

        public string TerminalName => Terminal.FriendlyName;

        /// <summary>
        /// Null when no agent was given; otherwise one address per line.
        /// </summary>
        public string AgentAddresses => Agent?.Addresses.Join(Environment.NewLine);

        public IReadOnlyCollection<Guid> LockedEntityIds { get; }

        public bool? IsAvailable
        {
            get { return (bool?)GetValue(IsAvailableProperty); }
            set { SetValue(IsAvailableProperty, value); }
        }

        /// <summary>
        /// Registered through the ModelBase helper from the property expression, so IsAvailable
        /// reads and writes go through the dependency property and can be bound.
        /// </summary>
        public static readonly DependencyProperty IsAvailableProperty =
            Register<bool?>(o => o.IsAvailable);
    }
}
