using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security.Permissions;
using CredentialManagement;
using NodaTime;
using Brarovo.Common.Data;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Cloneable;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.Connections;
using Brarovo.Framework.Common.Properties;
using Brarovo.Framework.Common.RemotingProcessing;
using Brarovo.Framework.Common.Reports;
using Brarovo.Framework.Common.Resources;
using Brarovo.Framework.Common.Settings;
using Brarovo.Framework.Data;
using Brarovo.Framework.Helpers;
using Brarovo.Framework.Resources;
using Brarovo.Framework.Security;
using Enumerable = System.Linq.Enumerable;

namespace Brarovo.Data {
  /// <summary>
  /// Agent result with one entry per PLU item. The list is not set by the constructor and stays
  /// null until it is assigned.
  /// </summary>
  [DataClass("SendPluResult")]
  public class SendPluResult : AgentOkDeviceResult {
    
    private List<SendPluItemResult> results;
    
    protected SendPluResult() {
    }
    
    /// <summary>
    /// Creates a <see cref="SendPluResult"/> object.
    /// </summary>
    /// <param name="agentId">Agent id</param>
    /// <param name="localTime">The local time of the agent</param>
    /// <param name="name">Agent name</param>
    /// <param name="taskId">Task Id</param>
    /// <param name="success">Flag indicating that the task was successfully executed in the agent application</param>
    /// <param name="message">Error message, if any</param>
    /// <param name="warnings">Sets the Warnings flag if the task was successfully executed in the agent, but problems occurred</param>
    /// <param name="deviceId">The device id</param>
    public SendPluResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, Guid? deviceId): base(agentId, localTime, name, taskId, success, message, warnings, deviceId) {
    }
    
    public List<SendPluItemResult> Results {
      get { return this.results; }
      set { this.results = value; }
    }
  }
}
