/*
 * Scale task that sends a list of PLU items. On top of ScaleRegisterTask it adds the item list and
 * two flags, resetBuffer and startUpload. The constructor sets only the flags, so the list must be
 * assigned through Items.
 */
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
  [DataClass("SendPluTask")]
  public class SendPluTask : ScaleRegisterTask {
    
    /// <summary>
    /// Not set by any constructor, so it is null until Items is assigned. An empty list and null
    /// are distinct.
    /// </summary>
    private List<SendPluItem> items;
    
    /// <summary>
    /// Set from the constructor argument. The protected constructor leaves it false.
    /// </summary>
    private bool resetBuffer;
    
    private bool startUpload;
    
    protected SendPluTask() {
    }
    
    /// <summary>
    /// Creates a <see cref="SendPluTask"/> object.
    /// </summary>
    /// <param name="success">Flag indicating that the task was successfully executed in the agent application</param>
    /// <param name="id">Task Id</param>
    /// <param name="deviceId">Device id</param>
    public SendPluTask(bool success, Guid? id, Guid? deviceId, bool resetBuffer, bool startUpload): base(success, id, deviceId) {
      // The base constructor runs first with success, id and deviceId. The two flags are then
      // stored, while items is left null.
      this.resetBuffer = resetBuffer;
      this.startUpload = startUpload;
    }
    
    public List<SendPluItem> Items {
      get { return this.items; }
      set { this.items = value; }
    }
    
    public bool ResetBuffer {
      get { return this.resetBuffer; }
      set { this.resetBuffer = value; }
    }
    
    public bool StartUpload {
      get { return this.startUpload; }
      set { this.startUpload = value; }
    }
  }
}
