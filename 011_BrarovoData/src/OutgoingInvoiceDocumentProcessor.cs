/*
 * Sales-side processor for outgoing invoices. It combines the two accounts inherited from
 * AbstractSalesProcessor with its own source stores and customer-targeting settings. The customer
 * side is described by a predefined-list flag, a set of price categories and a set of customers.
 * All members are plain properties with no validation or copying.
 */
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Collections;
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
  [DataClass("OutgoingInvoiceDocumentProcessor")]
  public class OutgoingInvoiceDocumentProcessor : AbstractSalesProcessor {

    /// <summary>
    /// Declared here rather than inherited. This class derives from AbstractSalesProcessor, not
    /// from AbstractStoreDocumentProcessor, which holds the other FromStores.
    /// </summary>
    private ICollection<Store> fromStores;
    
    /// <summary>
    /// Defaults to true through the initializer, like the flag of the same name in the
    /// store-processor base.
    /// </summary>
    [HasDefaultValue]
    private bool fromProductCookingPlaceType = true;
    
    /// <summary>
    /// Marked as having a default but not initialized, so it starts false.
    /// </summary>
    [HasDefaultValue]
    private bool toPredefinedCustomersList;
    
    /// <summary>
    /// Price categories on the customer side. The reference is null until assigned.
    /// </summary>
    private ICollection<ClientPriceCategory> toPriceCategories;
    
    /// <summary>
    /// Customer collection stored as given. It is null until assigned, and no check ties it to
    /// toPredefinedCustomersList.
    /// </summary>
    private ICollection<User> toCustomers;
    
    public ICollection<Store> FromStores {
      get { return this.fromStores; }
      set { this.fromStores = value; }
    }
    
    public bool FromProductCookingPlaceType {
      get { return this.fromProductCookingPlaceType; }
      set { this.fromProductCookingPlaceType = value; }
    }
    
    public bool ToPredefinedCustomersList {
      get { return this.toPredefinedCustomersList; }
      set { this.toPredefinedCustomersList = value; }
    }
    
    public ICollection<ClientPriceCategory> ToPriceCategories {
      get { return this.toPriceCategories; }
      set { this.toPriceCategories = value; }
    }
    
    public ICollection<User> ToCustomers {
      get { return this.toCustomers; }
      set { this.toCustomers = value; }
    }
  }
}
