/*
 * Defines a closed set of product values as shared static instances, each carrying its string
 * value and a localization resource id for its display name. Parse maps a stored string back to
 * the matching instance.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
  [DataClass("CheckwayProduct")]
  [EnumClass]
  public class CheckwayProduct : LocalizableName<CheckwayProduct>
  {
    public static readonly CheckwayProduct PRINT1000 = new CheckwayProduct("PRINT1000");
    public static readonly CheckwayProduct PRINT3000 = new CheckwayProduct("PRINT3000");

  private readonly String __value;
  private readonly String __nameResId;
  private CheckwayProduct(String __value)
  {
   this.__value = __value;
   // For example PRINT1000 gets the resource id CHECKWAYPRODUCT_NAME_PRINT1000.
   this.__nameResId = "CHECKWAYPRODUCT_NAME_" + __value;
  }

  public static CheckwayProduct Parse(String value)
  {
   switch (value) {
   case "PRINT1000": return CheckwayProduct.PRINT1000;
   case "PRINT3000": return CheckwayProduct.PRINT3000;
   // Matching is exact and case-sensitive; any other string, null included, ends here.
   default: throw new ArgumentException("Undefined enum constant:" + value);
   }
  }

  /// <summary>
  /// Builds a new array on every read, so callers cannot alter the shared set.
  /// </summary>
  public static CheckwayProduct[] VALUES { get { return new[] { CheckwayProduct.PRINT1000, CheckwayProduct.PRINT3000 }; } }
  public String _Value { get { return this.__value; } }
  public override String NameResId { get { return this.__nameResId; } }
  }
}
