/*
 * Markup extension that returns the constructor's int, boxed once into an object property,
 * ignoring the service provider.
 */
using System;
using System.Windows.Markup;

namespace IxteMex.Common.MarkupExtensions
{
	public class Int32Extension : MarkupExtension
	{
		public Int32Extension(int value)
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
