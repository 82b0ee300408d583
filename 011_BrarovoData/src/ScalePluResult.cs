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
  /// Agent result that returns the PLU items read from a scale together with a result code. The
  /// constructor does not fill pluItems, so the list stays null until it is set.
  /// </summary>
  [DataClass("ScalePluResult")]
  public class ScalePluResult : AgentOkDeviceResult {
    
    private List<SendPluItem> pluItems;
    
    /// <summary>
    /// The meaning of each code is not defined here. Only the agent that sends the result assigns a
    /// meaning to the value.
    /// </summary>
    private int resultCode;
    
    protected ScalePluResult() {
    }
    
    /// <summary>
    /// Creates a <see cref="ScalePluResult"/> object.
    /// </summary>
    /// <param name="agentId">Agent id</param>
    /// <param name="localTime">The local time of the agent</param>
    /// <param name="name">Agent name</param>
    /// <param name="taskId">Task Id</param>
    /// <param name="success">Flag indicating that the task was successfully executed in the agent application</param>
    /// <param name="message">Error message, if any</param>
    /// <param name="warnings">Sets the Warnings flag if the task was successfully executed in the agent, but problems occurred</param>
    /// <param name="deviceId">The device id</param>
    /// <param name="resultCode">Result code</param>
    public ScalePluResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, Guid? deviceId, int resultCode): base(agentId, localTime, name, taskId, success, message, warnings, deviceId) {
      this.resultCode = resultCode;
    }
    
    public List<SendPluItem> PluItems {
      get { return this.pluItems; }
      set { this.pluItems = value; }
    }
    
    public int ResultCode {
      get { return this.resultCode; }
      set { this.resultCode = value; }
    }
  }
}
