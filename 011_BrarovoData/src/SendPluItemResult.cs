/*
 * Per-item outcome of sending PLU data. It holds an item id, an integer status and a status
 * description. It has a public parameterless constructor as well as a full one, and all three
 * values are settable.
 */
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
  [DataClass("SendPluItemResult")]
  public class SendPluItemResult {
    
    private Guid? pluItemId;
    
    /// <summary>
    /// Plain int; this code attaches no meaning to specific values.
    /// </summary>
    private int pluStatus;
    
    private string pluStatusDescription;
    
    /// <summary>
    /// Public, unlike the protected default constructors of SendPluItem and
    /// SendPluItemNutritionValue. It leaves the id null, the status 0 and the description null.
    /// </summary>
    public SendPluItemResult() {
    }
    
    /// <summary>
    /// Stores the three values as given, with no checks.
    /// </summary>
    public SendPluItemResult(Guid? pluItemId, int pluStatus, string pluStatusDescription) {
      this.pluItemId = pluItemId;
      this.pluStatus = pluStatus;
      this.pluStatusDescription = pluStatusDescription;
    }
    
    public Guid? PluItemId {
      get { return this.pluItemId; }
      set { this.pluItemId = value; }
    }
    
    public int PluStatus {
      get { return this.pluStatus; }
      set { this.pluStatus = value; }
    }
    
    public string PluStatusDescription {
      get { return this.pluStatusDescription; }
      set { this.pluStatusDescription = value; }
    }
  }
}
