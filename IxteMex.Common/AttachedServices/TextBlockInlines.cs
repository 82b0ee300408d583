/*
 * Lets a bindable sequence of Run elements fill a TextBlock, whose Inlines collection cannot be
 * bound directly. The InlineList attached property is registered with a change callback. Each new
 * value replaces the whole inline content of the block.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxteMex.Common.AttachedServices
{
    public static class TextBlockInlines
    {
        public static readonly DependencyProperty InlineListProperty = DependencyProperty.RegisterAttached(
            "InlineList",
            typeof(IEnumerable<Run>),
            typeof(TextBlockInlines),
            new PropertyMetadata(OnPropertyChanged));

        public static IEnumerable<Run> GetInlineList(TextBlock source)
        {
            return (IEnumerable<Run>)source.GetValue(InlineListProperty);
        }

        public static void SetInlineList(TextBlock source, IEnumerable<Run> value)
        {
            source.SetValue(InlineListProperty, value);
        }

        /// <summary>
        /// Clears first, so a null or non-Run value leaves the block empty. obj must be a
        /// TextBlock, or the cast throws.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (TextBlock)obj;
            textBlock.Inlines.Clear();
            var newCollection = e.NewValue as IEnumerable<Run>;
            if (newCollection != null)
            {
                textBlock.Inlines.AddRange(newCollection);
            }
        }
    }
}
