/*
 * Holds a value converter together with a parameter object; both are settable.
 */
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    public sealed class ValueConverterInfo
    {
        public IValueConverter Converter { get; set; }

        public object Parameter { get; set; }
    }
}
