/*
 * Lets a TextBlock's inline content be set as one sequence of Run elements, for example from a
 * binding. Each change to the attached value clears the TextBlock's inlines and refills them from
 * the new sequence.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxteMex.Common.Ui.AttachedServices {
    public static class TextBlockInlines {
        #region StringListProperty
        public static readonly DependencyProperty InlineListProperty = DependencyProperty.RegisterAttached(
            "InlineList", typeof(IEnumerable<Run>), typeof(TextBlockInlines),
            new PropertyMetadata(OnPropertyChanged));

        public static IEnumerable<Run> GetInlineList(TextBlock source) {
            return (IEnumerable<Run>)source.GetValue(InlineListProperty);
        }

        public static void SetInlineList(TextBlock source, IEnumerable<Run> value) {
            source.SetValue(InlineListProperty, value);
        }

        private static void OnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            var textBlock = (TextBlock)obj;
            // Clearing first means a null or non-Run value leaves the TextBlock empty instead of
            // keeping the previous runs.
            textBlock.Inlines.Clear();

            var newValue = e.NewValue as IEnumerable<Run>;
            if(newValue != null)
                textBlock.Inlines.AddRange(newValue);
        }
        #endregion
    }
}
