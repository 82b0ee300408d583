/*
 * Gives a cash register emulator's id and runs agent messages natively.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent {
	internal interface IAgentEmulatorContext {
		AgentPostResult ExecAgentTaskNative(AgentMessage message);
		Guid CashRegisterEmulatorId { get; }
	}
}
