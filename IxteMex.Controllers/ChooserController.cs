/*
 * Drives a pick-one-item popup from clicks and keys. A click stores the clicked item as the
 * model's selection, closes the popup with Ok, then runs the item's action if it has one. An index
 * key picks an item as if it were clicked. Up, Down and Tab move the selection, Return or Space
 * confirms it, and Escape closes the popup. Every key press is marked handled.
 */
using System;
using System.Windows.Input;

using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Utils;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
	internal sealed class ChooserController<TObj> : PopupController, IKeyboardController
	{
		private readonly IChooserModel<TObj> model;

		public ChooserController(IPopup control, IChooserModel<TObj> model)
			: base(control)
		{
			this.model = model;
			Events.PopupButtonItemClick += Events_PopupButtonItemClick;
		}

		private void Events_PopupButtonItemClick(object sender, ModelEventArgs<IButtonItemModel> e)
		{
			// The cast assumes each clicked item is typed with TObj; any other item throws
			// InvalidCastException.
			var itemModel = (IButtonItemModel<TObj>)e.Model;
			model.SelectedItem = itemModel;
			// The popup is closed before the action runs, so the action works after the chooser
			// has been dismissed.
			ClosePopup(DialogResult.Ok);

			if (itemModel.Action != null)
			{
				try
				{
					// While the action runs, the handler is detached so that clicks raised inside
					// it are not taken as choices here. The finally block reattaches it even if
					// the action throws.
					Events.PopupButtonItemClick -= Events_PopupButtonItemClick;
					itemModel.Action();
				}
				finally
				{
					Events.PopupButtonItemClick += Events_PopupButtonItemClick;
				}
			}
		}

		public void HandleKeyPress(KeyEventArgs e)
		{
			// A key that maps to an item by index chooses that item, and the switch below still
			// runs for the same key.
			var buttonItemModel = KeyboardUtils.GetValueByKeyIndex(model.Items, e.Key);
			if (buttonItemModel != null)
			{
				Events.OnPopupButtonItemClick(null, buttonItemModel);
				e.Handled = true;
			}

			switch (e.Key)
			{
				case Key.Return:
				case Key.Space:
					if (model.SelectedItem != null)
						Events.OnPopupButtonItemClick(null, model.SelectedItem);
					break;
				// With three items, Up from index 2 moves to 1 and stops at 0. With nothing
				// selected, it jumps to the last item, index 2.
				case Key.Up:
					if (model.SelectedItem != null && model.SelectedIndex > 0)
					    model.SelectedIndex = model.SelectedIndex - 1;
					if (model.SelectedItem == null && model.Items.Count > 0)
					    model.SelectedIndex = model.Items.Count - 1;
					break;
				case Key.Down:
					if (model.SelectedItem != null && model.SelectedIndex < model.Items.Count - 1)
					    model.SelectedIndex = model.SelectedIndex + 1;
					if (model.SelectedItem == null && model.Items.Count > 0)
						model.SelectedIndex = 0;
					break;
				case Key.Escape:
					ClosePopup();
					break;
				case Key.Tab:
					// Tab wraps: with three items, index 2 goes back to 0, and any other index
					// advances by one. With no selection, the second branch uses SelectedIndex as
					// it stands.
					if (model.SelectedItem != null && model.SelectedIndex + 1 == model.Items.Count)
					{
						model.SelectedIndex = 0;
					}
					else if (model.SelectedIndex < model.Items.Count - 1)
						model.SelectedIndex = model.SelectedIndex + 1;
					break;
			}
			// The key is reported handled whether or not a case matched.
			e.Handled = true;
		}
	}
}
