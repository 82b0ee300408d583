/*
 * Implements an enum-like set of two calculation kinds, FIXED and PERCENT, as static instances of
 * a class whose constructor is private. Each instance keeps its code and a localization key
 * derived from it, and Parse maps a code back to the same static instance.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("CalculationType")]
  [EnumClass]
  public class CalculationType : LocalizableName<CalculationType>
  {
    private readonly String __value;
    public static readonly CalculationType FIXED = new CalculationType("FIXED");
    public static readonly CalculationType PERCENT = new CalculationType("PERCENT");

    // cache field 'nameResId' value calculated from '_value' to speed up possible serialization
    private readonly String __nameResId;
    private CalculationType(String __value) {
      this.__value = __value;
      // For FIXED this yields CALCULATIONTYPE_NAME_FIXED.
      __nameResId = "CALCULATIONTYPE_NAME_" + __value;
    }
    public static CalculationType Parse(String value) {
      switch(value) {
        case "FIXED": return FIXED;
        case "PERCENT": return PERCENT;
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }

    public static CalculationType[] VALUES {
      get { return new[] { FIXED,PERCENT }; }
    }

    public String _Value {
      get { return __value; }
    }

    public override String NameResId {
      get { return __nameResId; }
    }
  }
}
