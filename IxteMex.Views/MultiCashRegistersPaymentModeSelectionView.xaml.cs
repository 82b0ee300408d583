/*
 * Code-behind view that loads its markup and can scroll its list back to the top.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class MultiCashRegistersPaymentModeSelectionView : View
	{
		public MultiCashRegistersPaymentModeSelectionView()
		{
			this.InitializeComponent();
		}

		public View ResetView()
		{
			this.lstItems.ScrollToTop();
			return this;
		}
	}
}
