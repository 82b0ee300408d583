/*
 * Defines three compensation kinds, FIXED_PAYMENT, REVENUE_LEVEL and QUANTITY, as static instances
 * of a class with a private constructor, so this code creates only these three. Parse turns a code
 * string back into its instance, and each instance carries a localization key built from its code.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("CompensationType")]
  [EnumClass]
  public class CompensationType : LocalizableName<CompensationType>
  {
    private readonly String __value;
    public static readonly CompensationType FIXED_PAYMENT = new CompensationType("FIXED_PAYMENT");
    public static readonly CompensationType REVENUE_LEVEL = new CompensationType("REVENUE_LEVEL");
    public static readonly CompensationType QUANTITY = new CompensationType("QUANTITY");

    // cache field 'nameResId' value calculated from '_value' to speed up possible serialization
    private readonly String __nameResId;
    private CompensationType(String __value) {
      this.__value = __value;
      __nameResId = "COMPENSATIONTYPE_NAME_" + __value;
    }
    /// <summary>
    /// Matching is exact and case-sensitive; a null string matches no case and, like any unknown
    /// code, ends in an ArgumentException.
    /// </summary>
    public static CompensationType Parse(String value) {
      switch(value) {
        case "FIXED_PAYMENT": return FIXED_PAYMENT;
        case "REVENUE_LEVEL": return REVENUE_LEVEL;
        case "QUANTITY": return QUANTITY;
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }

    public static CompensationType[] VALUES {
      get { return new[] { FIXED_PAYMENT,REVENUE_LEVEL,QUANTITY }; }
    }

    public String _Value {
      get { return __value; }
    }

    public override String NameResId {
      get { return __nameResId; }
    }
  }
}
