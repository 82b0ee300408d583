/*
 * Processor settings for returned incoming invoices, built from three accounts: revenue, revenue
 * debit, and the account the document is posted to. The public constructor sets all three at once,
 * and each can be replaced later through its property. Nothing here checks for null, so any of
 * them may be missing.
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
  [DataClass("IncomingReturnedInvoiceProcessor")]
  public class IncomingReturnedInvoiceProcessor : AbstractDocumentProcessor {

    /// <summary>
    /// First of three account fields. The public constructor assigns all of them in declaration
    /// order.
    /// </summary>
    private Account revenueAccount;
    
    /// <summary>
    /// Separate from revenueAccount. Swapping the two constructor arguments would compile silently,
    /// because both have the same type.
    /// </summary>
    private Account revenueDebitAccount;
    
    /// <summary>
    /// Destination account for posting. It is independent of the two revenue accounts.
    /// </summary>
    private Account accountTo;
    
    /// <summary>
    /// Leaves all three accounts null. It is reachable only from this class or subclasses.
    /// </summary>
    protected IncomingReturnedInvoiceProcessor() {
    }
    
    /// <summary>
    /// Creates processor <see cref="IncomingReturnedInvoiceProcessor"/>
    /// </summary>
    public IncomingReturnedInvoiceProcessor(Account revenueAccount, Account revenueDebitAccount, Account accountTo) {
      // Stores the arguments exactly as passed. A null argument yields a null property rather than
      // an exception.
      this.revenueAccount = revenueAccount;
      this.revenueDebitAccount = revenueDebitAccount;
      this.accountTo = accountTo;
    }
    
    /// <summary>
    /// Revenue account.
    /// </summary>
    public Account RevenueAccount {
      get { return this.revenueAccount; }
      set { this.revenueAccount = value; }
    }
    
    /// <summary>
    /// Revenue debit account.
    /// </summary>
    public Account RevenueDebitAccount {
      get { return this.revenueDebitAccount; }
      set { this.revenueDebitAccount = value; }
    }
    
    /// <summary>
    /// The account the document is posted to.
    /// </summary>
    public Account AccountTo {
      get { return this.accountTo; }
      set { this.accountTo = value; }
    }
  }
}
