using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace IxteMex.Common.Ui.CustomControls
{
  /// <summary>
  /// <para>
  /// An alternative implementation of WrapPanel/UniformGrid that can
  /// handle items of varying dimensions. Items are however arranged as
  /// if their dimensions are uniform, linear scaling as needed to fit
  /// them, in a sort of smart tiling way.
  /// </para>
  /// </summary>
  public sealed class WrapGrid : UniformGrid
  {
    /// <summary>
    /// Overridden from <see cref="Panel.MeasureOverride"/>.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      // Measure items without constraints to determine their size naturally.
      foreach (var element in InternalChildren)
      {
        ((UIElement)element).Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      }

      // Get the preferred sizes of items.
      var preferredSizes = InternalChildren
        .Cast<UIElement>()
        .Select(element => element.Visibility != Visibility.Collapsed ? element.DesiredSize : Size.Empty)
        .ToList();

      // Get a collection of dimensions of rows and columns, based on the preferred dimensions of items.
      double[] heights = InternalChildren.Cast<UIElement>().GroupBy(s => (InternalChildren.IndexOf(s) < (Rows * Columns)) ? (InternalChildren.IndexOf(s) / Columns) : (Rows - 1)).Select(g => g.Max(p => p.DesiredSize.Height)).ToArray();
      // Items past Rows*Columns all fall into the last row and column. GroupBy keeps keys in
      // first-seen order, which by index is 0, 1, 2..., so array positions match column and row
      // numbers.
      double[] widths = InternalChildren.Cast<UIElement>().GroupBy(s => (InternalChildren.IndexOf(s) < (Rows * Columns)) ? (InternalChildren.IndexOf(s) % Columns) : (Columns - 1)).Select(g => g.Max(p => p.DesiredSize.Width)).ToArray();

      // Get the scaling factor, so that the items can be fitted in whatever
      // have been allotted to them.
      double scaling = Math.Max(Math.Max(widths.Sum() / Width, 1d), Math.Max(heights.Sum() / Height, 1d));
      // An unset Width or Height is NaN, and Math.Max passes NaN through, so if either is unset
      // the items stay at natural size. Example: widths sum 600, Width 400, heights sum 300,
      // Height 400 gives 1.5.
      scaling = double.IsNaN(scaling) ? 1d : scaling;

      // Fit the items onto their allotted space.
      if (scaling > 1d)
      {
        for (int i = 0; i < InternalChildren.Count; i++)
        {
          UIElement element = InternalChildren[i];
          
          Size newSize = preferredSizes[i].IsEmpty ? new Size() : new Size(preferredSizes[i].Width / scaling, preferredSizes[i].Height / scaling);

          // Arrange reads DesiredSize, so this re-measure is what shrinks the cells.
          element.Measure(newSize);
        }
      }

      double desiredHeight = heights.Sum() / scaling;

      // With a scaling of 1.5 this reports 400 wide, matching Width.
      return new Size(widths.Sum() / scaling, desiredHeight);
    }

    /// <summary>
    /// Overridden from <see cref="Panel.ArrangeOverride"/>.
    /// </summary>
    protected override Size ArrangeOverride(Size arrangeSize)
    {
      // Get a collection of dimensions of rows and columns, based on the preferred dimensions of items.
      double[] heights = InternalChildren.Cast<UIElement>().GroupBy(s => (InternalChildren.IndexOf(s) < (Rows * Columns)) ? (InternalChildren.IndexOf(s) / Columns) : (Rows - 1)).Select(g => g.Max(p => p.DesiredSize.Height)).ToArray();
      double[] widths = InternalChildren.Cast<UIElement>().GroupBy(s => (InternalChildren.IndexOf(s) < (Rows * Columns)) ? (InternalChildren.IndexOf(s) % Columns) : (Columns - 1)).Select(g => g.Max(p => p.DesiredSize.Width)).ToArray();
      
      foreach (UIElement element in InternalChildren)
      {
        int index = InternalChildren.IndexOf(element);

        // Overflow items share the last cell and are drawn over each other.
        int column = (index < (Columns * Rows)) ? (index % Columns) : (Columns - 1);
        int row = (index < (Columns * Rows)) ? (index / Columns) : (Rows - 1);
        
        // A cell starts after all earlier columns and rows: widths 100, 80, 120 put column 2 at x
        // 180, 120 wide.
        Rect rect = new Rect(Enumerable.Sum(Enumerable.Take(widths, column)), Enumerable.Sum(Enumerable.Take(heights, row)), widths[column], heights[row]);

        element.Arrange(rect);
      }

      return new Size(widths.Sum(), heights.Sum());
    }
  }
}
