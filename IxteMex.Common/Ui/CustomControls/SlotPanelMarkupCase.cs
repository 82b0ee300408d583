/*
 * Plain data holder for a row count, a column count and an item count that defaults to
 * int.MaxValue.
 */
namespace IxteMex.Common.Ui.CustomControls
{
    public sealed class SlotPanelMarkupCase
    {
        public int RowCount
        {
            get; set;
        }
        public int ColumnCount
        {
            get; set;
        }
        public int ItemCount
        {
            get; set;
        } = int.MaxValue;
    }
}
