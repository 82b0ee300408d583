/*
 * Concrete write-off processor that adds one required account to
 * AbstractWriteoffDocumentProcessor. The Account setter rejects null.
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
  [DataClass("WriteoffDocumentProcessor")]
  public class WriteoffDocumentProcessor : AbstractWriteoffDocumentProcessor {

    /// <summary>
    /// Marked NotNullField and enforced in the setter.
    /// </summary>
    [NotNullField]
    private Account account;
    
    protected WriteoffDocumentProcessor() {
    }
    
    /// <summary>
    /// Creates processor <see cref="WriteoffDocumentProcessor"/>
    /// </summary>
    public WriteoffDocumentProcessor(Account account) {
      // Writes the field directly, so the setter's null check is bypassed at construction.
      this.account = account;
    }
    
    public Account Account {
      get { return this.account; }
      set { 
        // Throws before assignment, so the previous account stays in place when null is passed.
        if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
        this.account = value; 
      }
    }
  }
}
