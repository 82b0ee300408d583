/*
 * Defines two distribution kinds, EVERYONE and UNIFORM, as static instances of a class with a
 * private constructor. Each keeps its code in _Value and a resource key in NameResId, and Parse
 * converts a code back, throwing ArgumentException on anything else.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("DistributionType")]
  [EnumClass]
  public class DistributionType : LocalizableName<DistributionType>
  {
    private readonly String __value;
    public static readonly DistributionType EVERYONE = new DistributionType("EVERYONE");
    public static readonly DistributionType UNIFORM = new DistributionType("UNIFORM");

    // cache field 'nameResId' value calculated from '_value' to speed up possible serialization
    private readonly String __nameResId;
    private DistributionType(String __value) {
      this.__value = __value;
      // UNIFORM gives DISTRIBUTIONTYPE_NAME_UNIFORM.
      __nameResId = "DISTRIBUTIONTYPE_NAME_" + __value;
    }
    public static DistributionType Parse(String value) {
      switch(value) {
        case "EVERYONE": return EVERYONE;
        case "UNIFORM": return UNIFORM;
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }

    public static DistributionType[] VALUES {
      get { return new[] { EVERYONE,UNIFORM }; }
    }

    public String _Value {
      get { return __value; }
    }

    public override String NameResId {
      get { return __nameResId; }
    }
  }
}
