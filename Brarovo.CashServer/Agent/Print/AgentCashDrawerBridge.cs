/*
 * Sends cash drawer requests to the agent as tasks. Opening a drawer and checking whether it is
 * open each build a new task that carries a fresh Guid and the drawer's id, and both go through
 * one shared helper.
 */
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using AgentMessage = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessage;
using CheckCashDrawerTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckCashDrawerTask;
using OpenCashDrawerTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.OpenCashDrawerTask;

namespace Brarovo.CashServer.Agent.Print
{
	/// <summary>
	/// Cash drawer bridge executed by cash agent.
	/// </summary>
	internal sealed class AgentCashDrawerBridge : ICashDrawerBridge
	{
		public AgentPostResult OpenDrawer(ICashDrawer device)
		{
			return PutTask(new OpenCashDrawerTask(true, Guid.NewGuid(), device.Id));
		}

		public AgentPostResult CheckIsDrawerOpened(ICashDrawer device)
		{
			return PutTask(new CheckCashDrawerTask(true, Guid.NewGuid(), device.Id));
		}

		/// <summary>
		/// Both public methods end here, and the agent's result is returned as it is, with no check
		/// or mapping.
		/// </summary>
		private static AgentPostResult PutTask(AgentMessage task)
		{
			return ServiceFactory.Instance
				.Agent.ExecuteTask(task);
		}
	}
}
