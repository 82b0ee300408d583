/*
 * Markup extension that returns a bool fixed at construction; ToBoxedBool converts it once and
 * every ProvideValue call returns that stored object.
 */
using System;
using System.Windows.Markup;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.MarkupExtensions
{
	public sealed class BooleanExtension : MarkupExtension
	{
		private readonly object value;

		public BooleanExtension(bool value)
		{
			this.value = value.ToBoxedBool();
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return value;
		}
	}
}
