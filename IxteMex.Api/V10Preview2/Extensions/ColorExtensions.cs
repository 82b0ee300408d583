/*
 * Converts service RGB colors into opaque API colors. A nullable overload maps a missing color to
 * a shared transparent value.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services;
using IxteMexApiV10::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static partial class ColorExtensions
  {
    private static readonly Color Transparent;

    public static Color ToApiColor(this Brarovo.CashServer.Services.Data.RgbColor? source)
    {
      return source == null ? Transparent : new Color(byte.MaxValue, source.Value.R, source.Value.G, source.Value.B);
    }

    public static Color ToApiColor(this Brarovo.CashServer.Services.Data.RgbColor source)
    {
      return new Color(byte.MaxValue, source.R, source.G, source.B);
    }

    static ColorExtensions()
    {
      // Alpha zero with full channels gives fully transparent white, built once by the static
      // constructor before any conversion uses it.
      Transparent = new Color(0, byte.MaxValue, byte.MaxValue, byte.MaxValue);
    }
  }
}
