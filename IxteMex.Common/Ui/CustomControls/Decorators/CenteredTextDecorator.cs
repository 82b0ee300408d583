#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace IxteMex.Common.Ui.CustomControls.Decorators
{
    /// <summary>
    ///     Декоратор центрирующий внутренний контрол независимо от высоты
    ///     пустоты в его разметке.
    /// </summary>
    public class CenteredTextDecorator : Decorator
    {
        #region Overrides of FrameworkElement

        /// <summary>When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement" /> derived class.</summary>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        /// <param name="arrangeSize">This is the size that this object should use to arrange its child elements.</param>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var elem = Child as FrameworkElement;
            if (elem == null)
            {
                return base.ArrangeOverride(arrangeSize);
            }
            // A first arrange is needed so the content bounds can be measured in the child's own
            // coordinates.
            elem.Arrange(new Rect(arrangeSize));

            var rc = VisualTreeHelper.GetContentBounds(elem);
            if (rc != Rect.Empty)
            {
                // The blank space above and below the drawn content is averaged. The child is then
                // shifted so both gaps become equal. For example, with top 10 and bottom gap 4,
                // off = 7, so the shift is -3.
                var up = rc.Top;
                var down = elem.ActualHeight - rc.Bottom;
                var off = (up + down) / 2;
                elem.Arrange(new Rect(new Point(0, off - up), arrangeSize));
            }

            return arrangeSize;
        }
        #endregion
    }
}
