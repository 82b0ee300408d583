/*
 * Abstract base for sales-side document processors. It extends AbstractDocumentProcessor with two
 * account references: a revenue account and the account credited with the value of product sales.
 * Both are plain read/write properties with no validation, so either may be null until a subclass
 * or caller assigns it.
 */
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
  [DataClass("AbstractSalesProcessor")]
  public abstract class AbstractSalesProcessor : AbstractDocumentProcessor {

    /// <summary>
    /// Backing field for RevenueAccount. No constructor is declared here, so it stays null until
    /// set.
    /// </summary>
    private Account revenueAccount;
    
    /// <summary>
    /// Backing field for AccountTo. It is likewise unassigned by default and accepts null.
    /// </summary>
    private Account accountTo;
    
    /// <summary>
    /// Revenue account.
    /// </summary>
    public Account RevenueAccount {
      get { return this.revenueAccount; }
      set { this.revenueAccount = value; }
    }
    
    /// <summary>
    /// Account credited with value of product sales
    /// </summary>
    public Account AccountTo {
      get { return this.accountTo; }
      set { this.accountTo = value; }
    }
  }
}
