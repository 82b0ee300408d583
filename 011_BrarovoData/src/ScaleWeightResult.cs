using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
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
  /// Result of a weighing. Null weight means no value was reported, which is different from a
  /// measured weight of 0.
  /// </summary>
  [DataClass("ScaleWeightResult")]
  public class ScaleWeightResult : AgentOkDeviceResult {
    
    private decimal? weight;
    
    protected ScaleWeightResult() {
    }
    
    /// <summary>
    /// Creates a <see cref="ScaleWeightResult"/> object.
    /// </summary>
    /// <param name="agentId">Agent id</param>
    /// <param name="localTime">The local time of the agent</param>
    /// <param name="name">Agent name</param>
    /// <param name="taskId">Task Id</param>
    /// <param name="success">Flag indicating that the task was successfully executed in the agent application</param>
    /// <param name="message">Error message, if any</param>
    /// <param name="warnings">Sets the Warnings flag if the task was successfully executed in the agent, but problems occurred</param>
    /// <param name="deviceId">The device id</param>
    /// <param name="weight">Measured weight</param>
    public ScaleWeightResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, Guid? deviceId, decimal? weight): base(agentId, localTime, name, taskId, success, message, warnings, deviceId) {
      this.weight = weight;
    }
    
    public decimal? Weight {
      get { return this.weight; }
      set { this.weight = value; }
    }
  }
}
