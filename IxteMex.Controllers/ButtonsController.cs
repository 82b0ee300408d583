/*
 * Runs a popup of buttons. A click raised through PopupButtonItemClick is passed to the supplied
 * action with the button behind the item. On the keyboard, Escape closes the popup, and other keys
 * are mapped to an item by index and raise the same click event.
 */
namespace IxteMex.Controllers
{
	using System;
	using System.Windows;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using Brarovo.Framework.Attributes.JetBrains;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
	using IxteMex.Common.Utils;
	using Core;
	using Core.Interfaces;
	using Interfaces;

	/// <summary>
	/// Контроллер окна с кнопками.
	/// </summary>
	internal sealed class ButtonsController : PopupController, IKeyboardController
	{
		private readonly IButtonsModel model;
		private readonly Action<ButtonBase> clickAction;

		public ButtonsController([NotNull] IPopup control, IButtonsModel model, Action<ButtonBase> clickAction) : base(control)
		{
			this.model = model;
			this.clickAction = clickAction;
			Events.PopupButtonItemClick += Events_PopupButtonItemClick;
		}

		private void Events_PopupButtonItemClick(object sender, ModelEventArgs<IButtonItemModel> e)
		{
			// The cast requires every item model to wrap a ButtonBase; any other item type throws.
			var buttonItem = (IButtonItemModel<ButtonBase>) e.Model;
			// The handler is detached while the action runs, so a click raised during it does not
			// re-enter here. The finally block reattaches it even if the action throws.
			Events.PopupButtonItemClick -= Events_PopupButtonItemClick;
			try
			{
				clickAction(buttonItem.Object);
			}
			finally
			{
				Events.PopupButtonItemClick += Events_PopupButtonItemClick;
			}
		}

		public void HandleKeyPress(KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				ClosePopup();
				e.Handled = true;
				return;
			}

			// When no item matches the key, the key is left unhandled for other handlers.
			var button = KeyboardUtils.GetValueByKeyIndex(model.Items, e.Key);
			if (button == null) return;

			e.Handled = true;
			Events.OnPopupButtonItemClick(null, button);
		}
	}
}
