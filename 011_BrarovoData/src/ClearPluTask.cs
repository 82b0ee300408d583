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
  /// Scale task that clears the device's PLU list. It adds nothing to ScaleRegisterTask except its
  /// own type.
  /// </summary>
  [DataClass("ClearPluTask")]
  public class ClearPluTask : ScaleRegisterTask {
    
    protected ClearPluTask() {
    }
    
    /// <summary>
    /// Creates a <see cref="ClearPluTask"/> object.
    /// </summary>
    /// <param name="success">Flag indicating that the task was successfully executed in the agent application</param>
    /// <param name="id">Task Id</param>
    /// <param name="deviceId">Device id</param>
    public ClearPluTask(bool success, Guid? id, Guid? deviceId): base(success, id, deviceId) {
    }
  }
}
