/*
 * Common-profile layout defaults, used for unset config values: widths 3, fast panel height 9, one
 * label row.
 */
namespace IxteMex.Common.Core.VisualConfig
{
	public sealed class CommonVisualConfiguration : VisualConfiguration
	{
		protected override int FastProductPanelWidthInternal => 3;
		protected override int CommonProductPanelWidthInternal => 3;
		protected override int FastProductPanelHeightInternal => 9;
		protected override int FastLabelsPanelHeightInternal => 1;
	}
}
