/*
 * Processor settings for incoming invoices: a supplier, the store that receives the goods, and a
 * flag choosing sale price. The public constructor fixes only the flag, and supplier and store are
 * assigned later through their setters. All three properties accept any value, including null for
 * the references.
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
  [DataClass("IncomingInvoiceProcessor")]
  public class IncomingInvoiceProcessor : AbstractDocumentProcessor {

    /// <summary>
    /// Supplier reference. It is not set by either constructor, so it is null until assigned.
    /// </summary>
    private User supplier;
    
    /// <summary>
    /// Receiving store. Like the supplier, it starts null and has no checks.
    /// </summary>
    private Store storeTo;
    
    /// <summary>
    /// Set only by the public constructor. The protected constructor leaves it false.
    /// </summary>
    private bool useSalePrice;
    
    /// <summary>
    /// Parameterless construction is limited to this class and its subclasses. It leaves every
    /// field at its default.
    /// </summary>
    protected IncomingInvoiceProcessor() {
    }
    
    /// <summary>
    /// Creates processor <see cref="IncomingInvoiceProcessor"/>
    /// </summary>
    public IncomingInvoiceProcessor(bool useSalePrice) {
      // The only value the public constructor takes. Supplier and StoreTo must be assigned
      // afterwards.
      this.useSalePrice = useSalePrice;
    }
    
    /// <summary>
    /// Supplier
    /// </summary>
    public User Supplier {
      get { return this.supplier; }
      set { this.supplier = value; }
    }
    
    /// <summary>
    /// The store that will receive the product
    /// </summary>
    public Store StoreTo {
      get { return this.storeTo; }
      set { this.storeTo = value; }
    }
    
    public bool UseSalePrice {
      get { return this.useSalePrice; }
      set { this.useSalePrice = value; }
    }
  }
}
