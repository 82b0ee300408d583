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
  /// <summary>
  /// Closed set of item operations modelled as a class with static instances. Equality of two
  /// values is reference equality between these singletons, because the class shown does not
  /// override Equals.
  /// </summary>
  [DataClass("ItemOperation")]
  [EnumClass]
  public class ItemOperation : LocalizableName<ItemOperation> {

    private readonly string __value;
    
    private readonly string __nameResId;
    
    /// <summary>
    /// Returns <c>ADDITION</c>
    /// </summary>
    public static readonly ItemOperation ADDITION = new ItemOperation("ADDITION");
    
    /// <summary>
    /// Returns <c>SUBSTRACTION</c>
    /// </summary>
    public static readonly ItemOperation SUBSTRACTION = new ItemOperation("SUBSTRACTION");
    
    /// <summary>
    /// The constructor is private, so ADDITION and SUBSTRACTION are the only instances that can
    /// exist. The resource id is formed by adding the value to a fixed prefix, for example
    /// "ITEMOPERATION_NAME_ADDITION".
    /// </summary>
    private ItemOperation(string __value) {
      this.__value = __value;
      this.__nameResId = "ITEMOPERATION_NAME_" + __value;
    }

    /// <summary>
    /// Returns a value corresponding to a constant named <c>value</c>
    /// </summary>
    /// <param name="value">The name of the constant</param>
    /// <exception cref="System.ArgumentException">if there is no constant with the specified name</exception>
    public static ItemOperation Parse(string value) {
      // Matching is exact and case-sensitive, so "addition" throws an exception. A null value
      // matches no case and also reaches the throw below.
      switch (value) {
          case "ADDITION": return ItemOperation.ADDITION;
          case "SUBSTRACTION": return ItemOperation.SUBSTRACTION;
      }
      // Any unknown name fails here instead of returning null, so callers must catch
      // ArgumentException if they pass text that has not been validated.
      throw new System.ArgumentException("Undefined enum constant:" + value);
    }
    
    /// <summary>
    /// Returns all values of the enum
    /// </summary>
    public static ItemOperation[] VALUES {
      // Builds a new array on every access, so a caller that modifies the returned array cannot
      // change the set seen by other callers.
      get { return new ItemOperation[] { ADDITION, SUBSTRACTION }; }
    }
    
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
