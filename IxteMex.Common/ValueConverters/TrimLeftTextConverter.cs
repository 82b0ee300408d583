/*
 * Returns the part of the text that does not fit the measured width, by dropping from the start
 * the characters that do fit.
 */
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(string), typeof(string))]
    internal sealed class TrimLeftTextConverter : TrimTextConverterBase
    {
        protected override string Convert(TextInfo textInfo)
        {
            var trim = GetTrim(textInfo);
            if (textInfo.Text.Length <= trim)
                return string.Empty;
            return textInfo.Text.Remove(0, trim);
        }
    }
}
