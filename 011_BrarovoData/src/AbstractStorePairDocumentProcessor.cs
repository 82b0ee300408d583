/*
 * Extends the single-store processor base with a destination side. Subclasses therefore carry
 * FromStores and ToStores, and each side has its own cooking-place-type flag. The destination
 * members mirror the source ones exactly and are plain properties with no checks.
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
  [DataClass("AbstractStorePairDocumentProcessor")]
  public abstract class AbstractStorePairDocumentProcessor : AbstractStoreDocumentProcessor {

    /// <summary>
    /// Destination stores. Like FromStores it is null until assigned, and the reference is kept
    /// rather than copied.
    /// </summary>
    private ICollection<Store> toStores;
    
    /// <summary>
    /// Defaults to true through the initializer, matching the source-side flag, so a new processor
    /// starts with both flags set.
    /// </summary>
    [HasDefaultValue]
    private bool toProductCookingPlaceType = true;
    
    public ICollection<Store> ToStores {
      get { return this.toStores; }
      set { this.toStores = value; }
    }
    
    public bool ToProductCookingPlaceType {
      get { return this.toProductCookingPlaceType; }
      set { this.toProductCookingPlaceType = value; }
    }
  }
}
