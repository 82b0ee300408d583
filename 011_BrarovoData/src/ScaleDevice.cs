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
  /// Root entity for a label scale served by an agent. The terminal it is bound to may be null.
  /// </summary>
  [DataClass("ScaleDevice")]
  [RootEntity]
  public class ScaleDevice : AgentDevice {
    
    private Terminal terminal;
    
    protected ScaleDevice() {
    }
    
    /// <summary>
    /// Creates a <see cref="ScaleDevice"/> object.
    /// </summary>
    /// <param name="id">Unique ID of the created entity</param>
    /// <param name="name">Device name</param>
    /// <param name="agentId">Agent id</param>
    /// <param name="driver">Device driver</param>
    /// <param name="terminal">Terminal</param>
    public ScaleDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver, Terminal terminal): base(id, name, agentId, driver) {
      this.terminal = terminal;
    }
    
    /// <summary>
    /// Creates a <see cref="ScaleDevice"/> object.
    /// </summary>
    /// <param name="id">Unique ID of the created entity</param>
    /// <param name="name">Device name</param>
    public ScaleDevice(Guid id, LocalizableValue name): base(id, name) {
    }
    
    public Terminal Terminal {
      get { return this.terminal; }
      set { this.terminal = value; }
    }
  }
}
