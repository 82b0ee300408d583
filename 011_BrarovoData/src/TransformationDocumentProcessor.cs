/*
 * Processor for transformation documents: one product paired with an ItemOperation, on top of the
 * store-pair base. Both fields are marked NotNullField, and their property setters throw
 * ArgumentNullException on null.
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
  [DataClass("TransformationDocumentProcessor")]
  public class TransformationDocumentProcessor : AbstractStorePairDocumentProcessor {

    /// <summary>
    /// The setter rejects null. The constructor stores its argument directly, without that check.
    /// </summary>
    [NotNullField]
    private Product product;
    
    /// <summary>
    /// Expected to be one of the ItemOperation constants. The same setter check applies.
    /// </summary>
    [NotNullField]
    private ItemOperation operation;
    
    /// <summary>
    /// Leaves product and operation null. It is reachable only from this class or subclasses.
    /// </summary>
    protected TransformationDocumentProcessor() {
    }
    
    /// <summary>
    /// Creates processor <see cref="TransformationDocumentProcessor"/>
    /// </summary>
    public TransformationDocumentProcessor(Product product, ItemOperation operation) {
      // Assigns the fields directly instead of going through the properties, so the null checks in
      // the setters do not run here.
      this.product = product;
      this.operation = operation;
    }
    
    public Product Product {
      get { return this.product; }
      set { 
        // Any null assignment through the property fails here, before the field is changed.
        if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
        this.product = value; 
      }
    }
    
    public ItemOperation Operation {
      get { return this.operation; }
      set { 
        if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
        this.operation = value; 
      }
    }
  }
}
