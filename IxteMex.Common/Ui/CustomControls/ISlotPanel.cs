/*
 * Panel layout state: orientation, paging, configured and actual rows and columns, and item count.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxteMex.Common.Ui.CustomControls
{
	public interface ISlotPanel
	{
		Orientation Orientation { get; }
		bool IsPaged { get; }
		int Columns { get; }
		int Rows { get; }
		int ItemsCount { get; }
		int ActualColumns { get; }
		int ActualRows { get; }
	}
}
