using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The built-in (system) measure units.
    /// </summary>
    [DataClass("SystemMeasureUnit")]
    public enum SystemMeasureUnit
    {
        Kilogramm,

        Piece,

        Meter,

        Liter,
    }
}
