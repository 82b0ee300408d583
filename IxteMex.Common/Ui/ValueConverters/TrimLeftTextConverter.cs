/*
 * Returns the part of the text that does not fit the width. It cuts off the characters that fit
 * and gives an empty string when everything fits.
 */
using System;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(string), typeof(string))]
    internal sealed class TrimLeftTextConverter : TrimTextConverterBase
    {
        protected override string Convert(TextInfo textInfo)
        {
            int trim = GetTrim(textInfo);
            if (textInfo.Text.Length <= trim)
            {
                return string.Empty;
            }
            return textInfo.Text.Remove(0, trim);
        }
    }
}
