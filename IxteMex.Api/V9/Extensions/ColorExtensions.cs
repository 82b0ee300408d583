extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.Data.View;
using RgbColor = Brarovo.CashServer.Services.Data.RgbColor;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Методы расширения для преобразования цвета.
  /// </summary>
  internal static class ColorExtensions {
    /// <summary>
    /// The arguments follow the order used by the converters below: alpha first, then R, G, B.
    /// Alpha 0 makes this fully transparent, whatever the colour channels hold.
    /// </summary>
    private static readonly Color Transparent = new Color(0, 255, 255, 255);

    /// <summary>
    /// Конвертация в объект API.
    /// </summary>
    public static Color ToApiColor(this RgbColor? source) {
      // A missing colour becomes transparent instead of failing. A present colour is always fully
      // opaque, with alpha 255.
      if (source != null)
        return new Color(255, ((RgbColor)source).R, ((RgbColor)source).G, ((RgbColor)source).B);
      return Transparent;
    }

    /// <summary>
    /// Конвертация в объект API.
    /// </summary>
    public static Color ToApiColor(this RgbColor source) {
      return new Color(255, source.R, source.G, source.B);
    }
  }
}
