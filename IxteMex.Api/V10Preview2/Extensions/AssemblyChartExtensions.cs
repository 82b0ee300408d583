/*
 * Translates the service-side product size assembly strategy into the API enum of the same name,
 * so API callers see one of its two values.
 */
extern alias IxteMexApiV10;
using System.ComponentModel;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class AssemblyChartExtensions
  {
    internal static IxteMexApiV10::IxteMex.Api.Data.Assortment.ProductSizeAssemblyStrategy ToApiProductSizeAssemblyStrategy(
      this Brarovo.Data.ProductSizeAssemblyStrategy source)
    {
      // Only the two known members map; any other value, such as a cast integer, throws
      // InvalidEnumArgumentException carrying the raw numeric value.
      switch (source)
      {
        case Brarovo.Data.ProductSizeAssemblyStrategy.NormalStrategy:
          return IxteMexApiV10::IxteMex.Api.Data.Assortment.ProductSizeAssemblyStrategy.NormalStrategy;
        case Brarovo.Data.ProductSizeAssemblyStrategy.AlwaysBigSize:
          return IxteMexApiV10::IxteMex.Api.Data.Assortment.ProductSizeAssemblyStrategy.AlwaysBigSize;
        default:
          throw new InvalidEnumArgumentException(nameof(source), (int) source, typeof(Brarovo.Data.ProductSizeAssemblyStrategy));
      }
    }
  }
}
