/*
 * Splits the panel's free axis (height when vertical, width when horizontal) into equal slots and
 * stacks children one per slot along that axis, each filling the full cross axis. The slot count
 * comes from dividing the free length by ApproxItemHeight or ApproxItemWidth and rounding. Slot
 * length is the free length divided by that count. Measure and arrange use the same count and slot
 * helpers.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.CustomControls
{
	public sealed class UncropPanel : Panel
	{
		/// <summary>
		/// Positive infinity means no approximate length is set; changing either length triggers a
		/// new measure pass.
		/// </summary>
		public static readonly DependencyProperty ApproxItemWidthProperty =
			DependencyPropertyHelper<UncropPanel>.Register(p => p.ApproxItemWidth, double.PositiveInfinity, FrameworkPropertyMetadataOptions.AffectsMeasure);

		public static readonly DependencyProperty ApproxItemHeightProperty =
			DependencyPropertyHelper<UncropPanel>.Register(p => p.ApproxItemHeight, double.PositiveInfinity, FrameworkPropertyMetadataOptions.AffectsMeasure);

		public static readonly DependencyProperty OrientationPropety =
			DependencyPropertyHelper<UncropPanel>.Register(p => p.Orientation, Orientation.Vertical);

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationPropety); }
			set { SetValue(OrientationPropety, value); }
		}

		public double ApproxItemWidth
		{
			get { return (double)GetValue(ApproxItemWidthProperty); }
			set { SetValue(ApproxItemWidthProperty, value); }
		}

		public double ApproxItemHeight
		{
			get { return (double)GetValue(ApproxItemHeightProperty); }
			set { SetValue(ApproxItemHeightProperty, value); }
		}

		/// <summary>
		/// Shifts the quotient down before rounding, so a fraction rounds up only from about 0.75:
		/// 3.7 gives 3.45, so 3 slots; 3.8 gives 3.55, so 4.
		/// </summary>
		private const double ApproxDelta = -0.25;

		protected override Size ArrangeOverride(Size finalSize)
		{
			var itemSize = GetItemSize(finalSize);
			var children = InternalChildren;
			var crammedItemsCount = GetCrammedItemsCount(finalSize);
			// Children past the slot count get no Arrange call from this loop.
			var effectiveChildrenCount = Math.Min(crammedItemsCount, children.Count);

			for (var i = 0; i < effectiveChildrenCount; i++)
			{
				// Slot i starts at i slot lengths along the free axis; the cross-axis offset is
				// always 0.
				var rect = Orientation == Orientation.Vertical
					? new Rect(0, itemSize.Height * i, itemSize.Width, itemSize.Height)
					: new Rect(itemSize.Width * i, 0, itemSize.Width, itemSize.Height);
				
				children[i].Arrange(rect);
			}

			return finalSize;
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var itemSize = GetItemSize(availableSize);
			var children = InternalChildren;
			var maxDesiredSize = new Size();
			foreach (UIElement child in children)
			{
				// The slot may be infinite here, so children can report unbounded desired lengths.
				child.Measure(itemSize);
				maxDesiredSize.Width = Math.Max(maxDesiredSize.Width, child.DesiredSize.Width);
				maxDesiredSize.Height = Math.Max(maxDesiredSize.Height, child.DesiredSize.Height);
			}
			// Unbounded slot lengths fall back to the largest desired child length.
			if (double.IsInfinity(itemSize.Width))
				itemSize.Width = maxDesiredSize.Width;
			if (double.IsInfinity(itemSize.Height))
				itemSize.Height = maxDesiredSize.Height;
			// With an unbounded free axis this count equals the child count, so the panel asks for
			// one slot per child.
			var crammedItemsCount = GetCrammedItemsCount(availableSize);
			var ownSize = Orientation == Orientation.Vertical
				? new Size(itemSize.Width, itemSize.Height * crammedItemsCount)
				: new Size(itemSize.Width * crammedItemsCount, itemSize.Height);
			return ownSize;
		}

		private Size GetItemSize(Size availableSize)
		{
			return Orientation == Orientation.Vertical
				? new Size(availableSize.Width, GetItemFreeDimensionLength(availableSize.Height, ApproxItemHeight))
				: new Size(GetItemFreeDimensionLength(availableSize.Width, ApproxItemWidth), availableSize.Height);
		}

		private double GetItemFreeDimensionLength(double dimensionLength, double approxItemDimensionLength)
		{
			// Without either a finite total or a finite approximate length, the slot stays
			// unbounded.
			if (dimensionLength.Equals(double.PositiveInfinity) && approxItemDimensionLength.Equals(double.PositiveInfinity))
				return double.PositiveInfinity;
			if (dimensionLength.Equals(double.PositiveInfinity) && !approxItemDimensionLength.Equals(double.PositiveInfinity))
				return approxItemDimensionLength;
			var crammedItemsCount = GetCrammedItemsCount(dimensionLength, approxItemDimensionLength);
			// A zero count, as when the total is much shorter than the approximate length, gives
			// slots of length 0 rather than a division by zero.
			return crammedItemsCount == 0
				? 0
				: dimensionLength / crammedItemsCount;
		}

		private int GetCrammedItemsCount(Size availableSize)
		{
			var freeDimensionTotalLength = Orientation == Orientation.Vertical ? availableSize.Height : availableSize.Width;
			var approxItemFreeDimensionLength = Orientation == Orientation.Vertical ? ApproxItemHeight : ApproxItemWidth;
			return GetCrammedItemsCount(freeDimensionTotalLength, approxItemFreeDimensionLength);
		}

		private int GetCrammedItemsCount(double freeDimensionTotalLength, double approxItemFreeDimensionLength)
		{
			if (freeDimensionTotalLength.Equals(double.PositiveInfinity))
				return InternalChildren.Count;
			// With no approximate length, the whole free length becomes one slot.
			if (approxItemFreeDimensionLength.Equals(double.PositiveInfinity))
				return 1;
			// Math.Round rounds halves to even: 110 / 40 + ApproxDelta = 2.5 gives 2. Results
			// below 0 are clamped to 0.
			return (int)Math.Max(Math.Round(freeDimensionTotalLength / approxItemFreeDimensionLength + ApproxDelta), 0);
		}
	}
}
