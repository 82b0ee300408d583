/*
 * Immutable record of how many of a module's units one agent uses. The agent must be non-null; the
 * module id and the count are stored unchecked.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Licensing
{
	public sealed class ModuleUsageDiagnosticInfo
	{
		private readonly IAgent agent;
		private readonly int moduleId;
		private readonly int count;

		public ModuleUsageDiagnosticInfo(IAgent agent, int moduleId, int count)
		{
			if (agent == null) throw new ArgumentNullException(nameof(agent));
			this.agent = agent;
			this.moduleId = moduleId;
			this.count = count;
		}

		public IAgent Agent
		{
			get { return agent; }
		}

		public int ModuleId
		{
			get { return moduleId; }
		}

		public int Count
		{
			get { return count; }
		}
	}
}
