/*
 * Returns the leading part of the text that fits the measured width, or the whole text when all of
 * it fits.
 */
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(string), typeof(string))]
    internal sealed class TrimRightTextConverter : TrimTextConverterBase
    {
        protected override string Convert(TextInfo textInfo)
        {
            var trim = GetTrim(textInfo);
            if (textInfo.Text.Length <= trim)
                return textInfo.Text;
            return textInfo.Text.Remove(trim);
        }
    }
}
