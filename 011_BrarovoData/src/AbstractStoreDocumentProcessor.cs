/*
 * Abstract base for document processors that take goods from a set of source stores. On top of
 * AbstractDocumentProcessor it adds a store collection and a flag about the cooking-place type.
 * The setter stores the collection reference as given, so changes made through that reference
 * remain visible on the processor.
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
  [DataClass("AbstractStoreDocumentProcessor")]
  public abstract class AbstractStoreDocumentProcessor : AbstractDocumentProcessor {

    /// <summary>
    /// Null until assigned. A null collection and an empty one are different values here, and
    /// callers must handle both.
    /// </summary>
    private ICollection<Store> fromStores;
    
    /// <summary>
    /// Marked as having a default value. The initializer makes the flag true on every new instance
    /// unless it is later set to false.
    /// </summary>
    [HasDefaultValue]
    private bool fromProductCookingPlaceType = true;
    
    public ICollection<Store> FromStores {
      get { return this.fromStores; }
      set { this.fromStores = value; }
    }
    
    public bool FromProductCookingPlaceType {
      get { return this.fromProductCookingPlaceType; }
      set { this.fromProductCookingPlaceType = value; }
    }
  }
}
