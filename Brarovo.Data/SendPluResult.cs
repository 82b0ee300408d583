/*
 * Carries a device's answer to a PLU upload as a list of per-item SendPluItemResult entries, with
 * the shared agent result fields handed to the AgentOkDeviceResult base. Results stays null until
 * its setter assigns a list.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;
using System.Collections.Generic;

namespace Brarovo.Data
{
  [DataClass("SendPluResult")]
  public class SendPluResult : AgentOkDeviceResult
  {
    private List<SendPluItemResult> results;

	  // Для внутреннего использования
	  protected SendPluResult(): base() {}

    public SendPluResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, Guid? deviceId) : base (agentId, localTime, name, taskId, success, message, warnings, deviceId)
    {
    }

    public List<SendPluItemResult> Results
    {
      get { return results; }
      set { results = value; }
    }

  }
}
