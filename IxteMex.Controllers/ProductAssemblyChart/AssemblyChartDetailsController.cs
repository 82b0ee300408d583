/*
 * Handles keys in the assembly chart popup. Return switches the selected chart between its photo
 * page and its chart page, but only if the chart has a photo. Tab or Space moves the selection to
 * the next chart and wraps to the first after the last. Back or Escape leaves the photo page first
 * and closes the popup only from the chart page. Each key press reads the current selection and
 * list from the shared charts model, and cycling writes the new selection back to it.
 */
using System.Linq;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers.ProductAssemblyChart
{
	internal class AssemblyChartDetailsController : PopupController, IKeyboardController
	{
		private IContainingProductAssemblyChartsModel chartsModel;

		public AssemblyChartDetailsController(IPopup popup, IContainingProductAssemblyChartsModel productAssemblyChartsModel)
			: base(popup)
		{
			chartsModel = productAssemblyChartsModel;
		}

		public void HandleKeyPress(KeyEventArgs e)
		{
			var currentProductAssemblyChartModel = chartsModel.SelectedProductAssemblyChartModel;
			var productAssemblyChartModels = chartsModel.ProductAssemblyChartModels;

			switch (e.Key)
			{
				case Key.Return:
					// Without a photo, Return changes nothing, but it is still marked handled.
					if (currentProductAssemblyChartModel.Photo != null)
					{
						currentProductAssemblyChartModel.CurrentPage = currentProductAssemblyChartModel.CurrentPage ==
						                                               ProductAssemblyChartPage.PhotoPage
							? ProductAssemblyChartPage.AssemblyChartPage
							: ProductAssemblyChartPage.PhotoPage;
					}
					e.Handled = true;
					return;

				case Key.Tab:
				case Key.Space:
					// With a single chart there is nothing to cycle to, and the key is left
					// unhandled.
					if (productAssemblyChartModels.Count == 1)
					{
						return;
					}
					// With 3 charts and the current one at index 2, index becomes 3, which equals
					// Count, so the first chart is selected. A current chart not found in the list
					// gives IndexOf -1, so index is 0, which also selects the first chart.
					var index = productAssemblyChartModels.IndexOf(currentProductAssemblyChartModel) + 1;
					chartsModel.SelectedProductAssemblyChartModel = index == productAssemblyChartModels.Count
						? productAssemblyChartModels.First()
						: productAssemblyChartModels.ToArray()[index];
					return;

				case Key.Back:
				case Key.Escape:
					if (currentProductAssemblyChartModel.CurrentPage == ProductAssemblyChartPage.PhotoPage)
					{
						currentProductAssemblyChartModel.CurrentPage = ProductAssemblyChartPage.AssemblyChartPage;
					}
					else
					{
						ClosePopup();
					}
					e.Handled = true;
					return;
			}
		}
	}
}
