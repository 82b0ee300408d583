/*
 * Pairs a value converter with the parameter to pass it.
 */
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
	public sealed class ValueConverterInfo
	{
		public IValueConverter Converter { get; set; }
		public object Parameter { get; set; }
	}
}
