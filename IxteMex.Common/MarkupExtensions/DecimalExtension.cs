/*
 * Supplies a fixed decimal from XAML markup: the constructor keeps the argument boxed in a private
 * property, and ProvideValue ignores the service provider and returns it.
 */
namespace IxteMex.Common.MarkupExtensions
{
    using System;
    using System.Windows.Markup;

    /// <summary>
    /// Расширение разметки для задания типа <see cref="decimal"/>.
    /// </summary>
    public sealed class DecimalExtension : MarkupExtension {
        public DecimalExtension(decimal value) {
            Value = value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Value;
        }

        private object Value { get; set; }
    }
}
