/*
 * Contract for resolving agent addresses and observing adjacent agents. Two observables publish
 * read-only collections of IAgent. A caller that finds an address unusable passes both the agent
 * and that address to InvalidateAgentAddress.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	public interface INetworkingService : IInitable, IDisposable
	{
		IObservable<IReadOnlyCollection<IAgent>> AdjacentAgentsChangesWhenAgentOrGroupChanged { get; }

		IObservable<IReadOnlyCollection<IAgent>> AdjacentAgentsChangesWhenAgentOrGroupOrSectionChanged { get; }

		string GetAgentAddress(IAgent agent);

		void InvalidateAgentAddress(IAgent agent, string invalidAddress);
	}
}
