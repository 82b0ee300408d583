/*
 * Supplies a fixed bool from XAML markup: the constructor converts the argument once via
 * ToBoxedBool and stores the object, which ProvideValue returns unchanged whatever the service
 * provider.
 */
namespace IxteMex.Common.MarkupExtensions
{
    using System;
    using System.Windows.Markup;
    using Extensions;

    /// <summary>
    /// Расширение разметки для задания типа <see cref="bool"/>.
    /// </summary>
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
