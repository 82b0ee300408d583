/*
 * Returns the part of the text that fits the width. It keeps the leading characters that fit, or
 * the whole text when all of it fits.
 */
using System;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(string), typeof(string))]
    internal sealed class TrimRightTextConverter : TrimTextConverterBase
    {
        protected override string Convert(TextInfo textInfo)
        {
            int trim = GetTrim(textInfo);
            if (textInfo.Text.Length <= trim)
            {
                return textInfo.Text;
            }
            return textInfo.Text.Remove(trim);
        }
    }
}
