/*
 * Enum-like class with three fixed constants: NOT_ALLOWED, WITHOUT_WRITEOFF_ONLY and ALL. Because
 * the constructor is private, only these three instances exist, and they can be compared by
 * reference. Parse maps an exact name to its instance, and VALUES lists them in declaration order.
 * Each constant also carries a resource id for its localized name, built from its value.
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
  [DataClass("CafeSessionCanDeleteOrdersOutOfSessionSetup")]
  [EnumClass]
  public class CafeSessionCanDeleteOrdersOutOfSessionSetup : LocalizableName<CafeSessionCanDeleteOrdersOutOfSessionSetup> {

    /// <summary>
    /// The constant's name. It is fixed at construction and exposed through _Value.
    /// </summary>
    private readonly string __value;
    
    /// <summary>
    /// Computed once in the constructor, so NameResId does no string work per call.
    /// </summary>
    private readonly string __nameResId;
    
    /// <summary>
    /// Returns <c>NOT_ALLOWED</c>
    /// </summary>
    public static readonly CafeSessionCanDeleteOrdersOutOfSessionSetup NOT_ALLOWED = new CafeSessionCanDeleteOrdersOutOfSessionSetup("NOT_ALLOWED");
    
    /// <summary>
    /// Returns <c>WITHOUT_WRITEOFF_ONLY</c>
    /// </summary>
    public static readonly CafeSessionCanDeleteOrdersOutOfSessionSetup WITHOUT_WRITEOFF_ONLY = new CafeSessionCanDeleteOrdersOutOfSessionSetup("WITHOUT_WRITEOFF_ONLY");
    
    /// <summary>
    /// Returns <c>ALL</c>
    /// </summary>
    public static readonly CafeSessionCanDeleteOrdersOutOfSessionSetup ALL = new CafeSessionCanDeleteOrdersOutOfSessionSetup("ALL");
    
    /// <summary>
    /// Private, so no instances exist beyond the three static fields.
    /// </summary>
    private CafeSessionCanDeleteOrdersOutOfSessionSetup(string __value) {
      this.__value = __value;
      // For example, ALL gets "CAFESESSIONCANDELETEORDERSOUTOFSESSIONSETUP_NAME_ALL": the prefix
      // plus the value unchanged.
      this.__nameResId = "CAFESESSIONCANDELETEORDERSOUTOFSESSIONSETUP_NAME_" + __value;
    }

    /// <summary>
    /// Returns a value corresponding to a constant named <c>value</c>
    /// </summary>
    /// <param name="value">The name of the constant</param>
    /// <exception cref="System.ArgumentException">if there is no constant with the specified name</exception>
    public static CafeSessionCanDeleteOrdersOutOfSessionSetup Parse(string value) {
      // Exact, case-sensitive match. A null or differently cased string matches no case and falls
      // through to the exception.
      switch (value) {
          case "NOT_ALLOWED": return CafeSessionCanDeleteOrdersOutOfSessionSetup.NOT_ALLOWED;
          case "WITHOUT_WRITEOFF_ONLY": return CafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY;
          case "ALL": return CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL;
      }
      // For null input the message ends right after the colon, because concatenating null adds
      // nothing.
      throw new System.ArgumentException("Undefined enum constant:" + value);
    }
    
    /// <summary>
    /// Returns all values of the enum
    /// </summary>
    public static CafeSessionCanDeleteOrdersOutOfSessionSetup[] VALUES {
      // Builds a fresh array on every call, so changing the returned array does not affect later
      // calls.
      get { return new CafeSessionCanDeleteOrdersOutOfSessionSetup[] { NOT_ALLOWED, WITHOUT_WRITEOFF_ONLY, ALL }; }
    }
    
    /// <summary>
    /// Returns the raw constant name, the same text Parse accepts back.
    /// </summary>
    public string _Value {
      get { return this.__value; }
    }
    
    /// <summary>
    /// Gets the resource's identifier of a localized name of the constant
    /// </summary>
    public override string NameResId {
      get { return this.__nameResId; }
    }
  }
}
