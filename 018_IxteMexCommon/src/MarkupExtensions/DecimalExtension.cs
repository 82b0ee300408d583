/*
 * Markup extension that returns the constructor's decimal, boxed into an object property once, and
 * ignores the service provider.
 */
using System;
using System.Windows.Markup;

namespace IxteMex.Common.MarkupExtensions
{
	public sealed class DecimalExtension : MarkupExtension
	{
		public DecimalExtension(decimal value)
		{
			Value = value;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return Value;
		}

		private object Value { get; set; }
	}
}
