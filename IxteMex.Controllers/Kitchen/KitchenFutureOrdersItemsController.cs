/*
 * Closes this popup when Apps, Back, Escape or Return is pressed. Every other key is ignored and
 * is not marked handled.
 */
using System.Windows.Input;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers.Kitchen
{
	internal sealed class KitchenFutureOrdersItemsController : PopupController, IKeyboardController
	{
		public KitchenFutureOrdersItemsController(IPopup control) : base(control)
		{
		}

		public void HandleKeyPress(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Apps:
				case Key.Back:
				case Key.Escape:
				case Key.Return:
					ClosePopup();
					break;
			}
		}
	}
}
