/*
 * Key handling for the orders column screen. Tab steps forward to the products screen and
 * Shift+Tab steps back to the serves screen. X and C jump straight to serves and products, and any
 * other key goes to the base column navigation.
 */
using System.Windows.Input;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.DialogResults;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Controllers.Interfaces.Kitchen;

namespace IxteMex.Controllers.Kitchen
{
	/// <summary>
	/// Контроллер навигации для экрана "Блюда/Бар по блюдам"
	/// </summary>
	internal sealed class OrdersNavigationController : ColumnsNavigationController
	{
		public OrdersNavigationController(IKitchenProductsByColumnsModel model, IKitchenScreenController kitchenScreenController)
			: base(model, kitchenScreenController) {}

		public override void HandleKeyPress(KeyEventArgs e)
		{
			switch(e.Key)
			{
				case Key.Tab:
					if(KeyboardHelper.IsShiftPressed)
					{
						Events.OnShowKitchenProductsByServeScreen(null);
					}
					else
					{
						Events.OnShowKitchenProductsByProductsScreen(null);
					}
					break;
				case Key.X:
					Events.OnShowKitchenProductsByServeScreen(null);
					break;
				case Key.C:
					Events.OnShowKitchenProductsByProductsScreen(null);
					break;
				default:
					// Other keys return before e.Handled is set, so the base handler alone decides
					// whether they are handled.
					base.HandleKeyPress(e);
					return;
			}

			// Only the screen-switch keys above get here and are marked handled.
			e.Handled = true;
		}
	}
}
