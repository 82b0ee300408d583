/*
 * Computes fast-menu panel sizes from the cash server config. Unset values fall back to defaults
 * supplied by subclasses, and set values are clamped to minimums. A shared instance is kept in the
 * static Instance field.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;

namespace IxteMex.Common.Core.VisualConfig
{
	public abstract class VisualConfiguration
	{
		private const int MinCommonProductPanelWidth = 1;
		private const int MinFastProductPanelHeight = 3;
		private const int MinFastProductPanelWidth = 1;
		private const int MinFastLabelsPanelHeight = 1;

		public static VisualConfiguration Instance;

		protected abstract int CommonProductPanelWidthInternal { get; }
		protected abstract int FastProductPanelHeightInternal { get; }
		protected abstract int FastProductPanelWidthInternal { get; }
		protected abstract int FastLabelsPanelHeightInternal { get; }

		private static IFastMenuConfig Config => ServiceFactory.Instance.Config.CashServerConfig.FastMenuConfig;

		/// <summary>
		/// A configured width of 0 or less hides the hierarchical menu, though
		/// CommonProductPanelWidth still reports at least 1.
		/// </summary>
		public static bool IsHierarchicalMenuVisible => !Config.CommonProductPanelWidth.HasValue || Config.CommonProductPanelWidth.Value > 0;

		public int CommonProductPanelWidth => CoerceNullable(Config.CommonProductPanelWidth, MinCommonProductPanelWidth, CommonProductPanelWidthInternal);

		public static bool IsFixedCommonProductPanelSlotSize => Config.FixCommonProductPanelSlotSize.GetValueOrDefault();

		public int FastProductPanelHeight
		{
			get
			{
				// The minimum rises to 5 when the common panel is one slot wide, and even heights
				// drop by one: config 8 gives 7, and config 2 with width 1 gives 5.
				var height = CoerceNullable(Config.FastProductPanelHeight, CommonProductPanelWidth == 1 ? 5 : MinFastProductPanelHeight, FastProductPanelHeightInternal);
				if (height % 2 != 1)
					height--;
				return height;
			}
		}

		public int FastProductPanelWidth => CoerceNullable(Config.FastProductPanelWidth, MinFastProductPanelWidth, FastProductPanelWidthInternal);

		public int FastLabelsPanelHeight => CoerceNullable(Config.FastLabelsPanelHeight, MinFastLabelsPanelHeight, FastLabelsPanelHeightInternal);

		private static int CoerceNullable(int? value, int minValue, int defaultValue)
		{
			// Unset values take the default unclamped, and set values are raised to minValue; for
			// example, 0 with a minimum of 1 gives 1.
			if (!value.HasValue)
				return defaultValue;
			return Math.Max(value.Value, minValue);
		}
	}
}
