/*
 * Device belonging to an agent, found through AgentId, with a model, display name, settings and
 * driver, plus flags for external, agent and null-driver devices.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IAgentDevice : IServerEntity
	{
		Guid AgentId { get; }
		string AgentModel { get; }
		string FriendlyName { get; }
		DeviceSettings Settings { get; }
		bool IsExternal { get; }
		bool IsAgent { get; }
		bool IsNullDriver { get; }
		AgentDriver Driver { get; }
	}
}
