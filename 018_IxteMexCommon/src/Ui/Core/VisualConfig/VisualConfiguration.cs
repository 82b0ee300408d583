/*
 * Supplies panel sizes for the fast-menu screen. Each size is taken from the cash server's
 * FastMenuConfig when set and raised to a minimum; when unset, it falls back to a default that
 * each subclass supplies. Instance is a static slot that code outside this class assigns, and the
 * width, height and label values are read through it. The three sealed subclasses shown return the
 * same defaults: width 3, common width 3, height 9 and label height 1.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;

namespace IxteMex.Common.Ui.Core.VisualConfig
{
    public abstract class VisualConfiguration
    {
        private const int MinCommonProductPanelWidth = 1;
        private const int MinFastProductPanelHeight = 3;
        private const int MinFastProductPanelWidth = 1;
        private const int MinFastLabelsPanelHeight = 1;

        /// <summary>
        /// Null until assigned elsewhere. The size properties are instance members, so they need a
        /// subclass object.
        /// </summary>
        public static VisualConfiguration Instance;

        private static IFastMenuConfig Config => ServiceFactory.Instance.Config.CashServerConfig.FastMenuConfig;

        /// <summary>
        /// The menu is hidden only when the width is explicitly configured as 0 or less; an unset
        /// width counts as visible. CommonProductPanelWidth clamps to 1, so it still reports 1 when
        /// the menu is hidden.
        /// </summary>
        public static bool IsHierarchicalMenuVisible => !Config.CommonProductPanelWidth.HasValue || Config.CommonProductPanelWidth.Value > 0;

		public int CommonProductPanelWidth => CoerceNullable(Config.CommonProductPanelWidth, MinCommonProductPanelWidth, CommonProductPanelWidthInternal);

	    public static bool IsFixedCommonProductPanelSlotSize => Config.FixCommonProductPanelSlotSize.GetValueOrDefault();

	    public int FastProductPanelHeight
        {
            get
            {
                // The minimum height is 3 unless the common width resolves to exactly 1, in which
                // case it is 5. An even result is reduced by one to make it odd: a configured 8
                // becomes 7, and the default 9 stays 9. Both minimums are odd, so the decrement
                // never drops below them.
                var result = CoerceNullable(Config.FastProductPanelHeight, CommonProductPanelWidth != MinCommonProductPanelWidth ? MinFastProductPanelHeight : MinFastProductPanelHeight + 2, FastProductPanelHeightInternal);
                if (result%2 != 1)
                    --result;
                return result;
            }
        }

        public int FastProductPanelWidth => CoerceNullable(Config.FastProductPanelWidth, MinFastProductPanelWidth, FastProductPanelWidthInternal);

		public int FastLabelsPanelHeight => CoerceNullable(Config.FastLabelsPanelHeight, MinFastLabelsPanelHeight, FastLabelsPanelHeightInternal);

	    protected abstract int CommonProductPanelWidthInternal { get; }

        protected abstract int FastProductPanelHeightInternal { get; }

        protected abstract int FastProductPanelWidthInternal { get; }

        protected abstract int FastLabelsPanelHeightInternal { get; }

	    /// <summary>
	    /// An unset value returns the default without clamping. A set value is raised to the
	    /// minimum: (0, min 1, default 3) gives 1, and (null, min 1, default 3) gives 3.
	    /// </summary>
	    private static int CoerceNullable(int? value, int minValue, int defaultValue) => !value.HasValue ? defaultValue : Math.Max(value.Value, minValue);
    }
    public sealed class LargeVisualConfiguration : VisualConfiguration
    {
        protected override int FastProductPanelWidthInternal => 3;

		protected override int CommonProductPanelWidthInternal => 3;

		protected override int FastProductPanelHeightInternal => 4 + 5;

		protected override int FastLabelsPanelHeightInternal => 1;
	}

    public sealed class CommonVisualConfiguration : VisualConfiguration
    {
        protected override int FastProductPanelWidthInternal => 3;

		protected override int CommonProductPanelWidthInternal => 3;

		protected override int FastProductPanelHeightInternal => 4 + 5;

		protected override int FastLabelsPanelHeightInternal => 1;
	}

    public sealed class SmallVisualConfiguration : VisualConfiguration
    {
        protected override int FastProductPanelWidthInternal => 3;

		protected override int FastProductPanelHeightInternal => 4 + 5;

	    protected override int CommonProductPanelWidthInternal => 3;

		protected override int FastLabelsPanelHeightInternal => 1;
	}
}
