/*
 * Key handling for the serves column screen. Tab moves on to the orders screen and Shift+Tab back
 * to the products screen, and Z and C jump straight to orders and products. Any other key goes to
 * the base column navigation.
 */
using System.Windows.Input;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Interfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Controllers.Kitchen
{
	/// <summary>
	/// Контроллер навигации для экрана "Блюда/Бар по залам"
	/// </summary>
	internal sealed class ServesNavigationController : ColumnsNavigationController
	{
		public ServesNavigationController(IKitchenProductsByColumnsModel model, IKitchenScreenController controller)
			: base(model, controller) {}

		public override void HandleKeyPress(KeyEventArgs e)
		{
			switch(e.Key)
			{
				case Key.Tab:
					if(KeyboardHelper.IsShiftPressed)
					{
						Events.OnShowKitchenProductsByProductsScreen(null);
					}
					else
					{
						Events.OnShowKitchenProductsByOrderScreen(null);
					}
					break;
				case Key.Z:
					Events.OnShowKitchenProductsByOrderScreen(null);
					break;
				case Key.C:
					Events.OnShowKitchenProductsByProductsScreen(null);
					break;
				default:
					// Other keys return before e.Handled is set, so the base handler decides about
					// them.
					base.HandleKeyPress(e);
					return;
			}

			// Only the screen-switch keys above get here and are marked handled.
			e.Handled = true;
		}
	}
}
