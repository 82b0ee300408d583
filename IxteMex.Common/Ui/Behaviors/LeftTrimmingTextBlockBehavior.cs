/*
 * Shows a TextBlock's text cut from the left behind a leading ellipsis, so the end of a long
 * string stays visible. It re-trims whenever the TextBlock's parent changes size or Text changes.
 * The parent's ActualWidth is the space to fill, and candidates are measured with FormattedText in
 * the TextBlock's own font.
 */
namespace IxteMex.Common.Ui.Behaviors
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using System.Windows.Media;

    using Brarovo.Framework.Common.Helpers;

    public sealed class LeftTrimmingTextBlockBehavior : Behavior<TextBlock>
    {
        /// <summary>
        /// Bind the source text here, not to the TextBlock; the behavior writes the trimmed result
        /// into TextBlock.Text.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LeftTrimmingTextBlockBehavior), new PropertyMetadata(string.Empty, (d, _) => ((LeftTrimmingTextBlockBehavior)d).RecalcText()));

        public string Text
        {
            get => (string)this.GetValue(TextProperty);
            set => this.SetValue(TextProperty, value);
        }

        private TextBlock textBlock;

        private FrameworkElement outerElement;

        private const string Ellipsis = "...";

        protected override void OnAttached()
        {
            this.outerElement = this.AssociatedObject.Parent as FrameworkElement;
            if (this.outerElement == null)
                throw new ArgumentNullException("outerElement", "The outer TextBlock element must be of type FrameworkElement.");
            this.outerElement.SizeChanged += this.OuterElement_SizeChanged;

            this.textBlock = this.AssociatedObject;
            // Built-in trimming and wrapping are turned off so WPF does not cut the already
            // trimmed text again on the right.
            this.textBlock.TextTrimming = TextTrimming.None;
            this.textBlock.TextWrapping = TextWrapping.NoWrap;

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            if (this.outerElement != null)
                this.outerElement.SizeChanged -= this.OuterElement_SizeChanged;

            base.OnDetaching();
        }

        private void OuterElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RecalcText();
        }

        private void RecalcText()
        {
            // Text set before attaching is not shown until the parent's next SizeChanged or a
            // later Text change.
            if (this.textBlock == null) return;

            var text = this.Text;
            if (text == null)
            {
                this.textBlock.Text = null;
                return;
            }

            var ellipsisWidth = this.MeasureString(Ellipsis);
            var availableWidth = this.outerElement.ActualWidth;
            if (this.MeasureString(text) > availableWidth)
            {
                // If even the ellipsis does not fit, the width passed is negative, ClipTextToWidth
                // returns empty, and only "..." is shown.
                this.textBlock.Text = Ellipsis + this.ClipTextToWidth(text, availableWidth - ellipsisWidth);
            }
            else
            {
                this.textBlock.Text = text;
            }
        }

        /// <summary>
        /// Drops one leading character per pass until the remaining tail fits, for example keeping
        /// "file.txt" of a long path; this can measure one string per character.
        /// </summary>
        private string ClipTextToWidth(string text, double maxWidth)
        {
            for (var i = 0; i < text.Length; i++)
            {
                var substr = text.Substring(i, text.Length - i);
                if (this.MeasureString(substr) <= maxWidth)
                    return substr;
            }

            return string.Empty;
        }

        private double MeasureString(string textToFormat)
        {
            var formattedText = new FormattedText(textToFormat,
                CultureInfo.CurrentCulture,
                this.textBlock.FlowDirection,
                new Typeface(this.textBlock.FontFamily, this.textBlock.FontStyle, this.textBlock.FontWeight, this.textBlock.FontStretch),
                this.textBlock.FontSize,
                Brushes.Black,
                VisualTreeHelper.GetDpi(this.textBlock).PixelsPerDip);

            // Only the width is used, so the brush passed above has no effect on the result.
            return formattedText.Width;
        }
    }
}
