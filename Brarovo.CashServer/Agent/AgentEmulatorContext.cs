/*
 * Wraps an AgentWrapper for one emulated agent and carries that agent's name, agent id and cash
 * register emulator id. Device listing, task execution and device tests are passed straight to the
 * wrapper.
 */
using System;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent
{
  internal sealed class AgentEmulatorContext
  {
    private readonly AgentWrapper agentWrapper;
    public string AgentName { get; }
    public Guid AgentId { get; }
    public Guid CashRegisterEmulatorId { get; }

    public AgentEmulatorContext(AgentWrapper agentWrapper, string agentName, Guid agentId, Guid cashRegisterId)
    {
      this.agentWrapper = agentWrapper;
      AgentName = agentName;
      AgentId = agentId;
      CashRegisterEmulatorId = cashRegisterId;
    }

    public AgentInfo GetAgentInfo()
    {
      return agentWrapper.GetDevicesList();
    }

    public AgentPostResult ExecAgentTaskNative(Brarovo.Data.AgentMessage message)
    {
      // The incoming Brarovo.Data message is converted to the services-layer AgentMessage type
      // before the wrapper runs it.
      return agentWrapper.ExecuteTask(message.ConvertToDTO<Services.Data.FrontAgentMessages.AgentMessage>());
    }

    public bool Test(Guid deviceId, DeviceTestKind testKind, out string msg, Action<string> changeProgressBarMessage = null)
    {
      return agentWrapper.Test(deviceId, testKind, out msg, changeProgressBarMessage);
    }
  }
}
