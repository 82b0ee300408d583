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
  /// Reservation status as a closed set of singletons, each with a numeric id: NEW is 1, EATING is
  /// 2 and CLOSED is 3. Unlike ItemOperation it has no localizable name, and ToString returns the
  /// constant name.
  /// </summary>
  [DataClass("ReserveStatus")]
  [EnumClass]
  public class ReserveStatus {

    private readonly int id;
    
    private readonly string __value;
    
    /// <summary>
    /// Returns <c>NEW</c>
    /// </summary>
    public static readonly ReserveStatus NEW = new ReserveStatus("NEW", 1);
    
    /// <summary>
    /// Returns <c>EATING</c>
    /// </summary>
    public static readonly ReserveStatus EATING = new ReserveStatus("EATING", 2);
    
    /// <summary>
    /// Returns <c>CLOSED</c>
    /// </summary>
    public static readonly ReserveStatus CLOSED = new ReserveStatus("CLOSED", 3);
    
    /// <summary>
    /// The constructor is private, so the three static instances are the only ReserveStatus values.
    /// Comparing by reference is reliable only within one process, unless deserialization maps
    /// incoming values back to these instances.
    /// </summary>
    private ReserveStatus(string __value, int id) {
      this.__value = __value;
      this.id = id;
    }

    /// <summary>
    /// Returns a value corresponding to a constant named <c>value</c>
    /// </summary>
    /// <param name="value">The name of the constant</param>
    /// <exception cref="System.ArgumentException">if there is no constant with the specified name</exception>
    public static ReserveStatus Parse(string value) {
      // Matches names exactly. Numeric ids are not accepted here, so "1" throws instead of
      // returning NEW.
      switch (value) {
          case "NEW": return ReserveStatus.NEW;
          case "EATING": return ReserveStatus.EATING;
          case "CLOSED": return ReserveStatus.CLOSED;
      }
      throw new System.ArgumentException("Undefined enum constant:" + value);
    }
    
    /// <summary>
    /// Returns all values of the enum
    /// </summary>
    public static ReserveStatus[] VALUES {
      // Builds a new array on each call. The array is ordered by id, from 1 to 3.
      get { return new ReserveStatus[] { NEW, EATING, CLOSED }; }
    }
    
    public string _Value {
      get { return this.__value; }
    }
    
    /// <summary>
    /// Gets the value in string representation
    /// </summary>
    /// <returns>string representation of the constant</returns>
    public override string ToString() {
      return this.__value; 
    }
    
    public int Id {
      get { return this.id; }
    }
  }
}
