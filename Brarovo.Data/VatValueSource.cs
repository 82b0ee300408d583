using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Where pricing takes the VAT value from.
    /// </summary>
    [DataClass("VatValueSource")]
    public enum VatValueSource
    {
    }
}
