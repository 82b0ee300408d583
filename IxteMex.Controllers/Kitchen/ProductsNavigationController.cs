/*
 * Keyboard navigation for the product list screen of the kitchen display. Keys switch to the order
 * or serve screens, scroll the list and move the selection through the model's items, and open the
 * actions popup, the assembly chart or an Insert chooser. They also set the selected dish's
 * processing status or step it forward or back through the kitchen status operations, together
 * with the model's full product set and the kitchen screen controller. Keys not listed fall
 * through to the base keyboard navigation.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Kitchen
{
	/// <summary>
	/// Контроллер навигации для экрана "Бар по блюдам"
	/// </summary>
	internal sealed class ProductsNavigationController : KeyboardNavigationController
	{
		private readonly IKitchenProductsByProductsModel model;
		private readonly IKitchenScreenController kitchenScreenController;

		public ProductsNavigationController(IKitchenProductsByProductsModel model, IKitchenScreenController kitchenScreenController)
			: base(model)
		{
			if(model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			if(kitchenScreenController == null)
			{
				throw new ArgumentNullException(nameof(kitchenScreenController));
			}

			this.model = model;
			this.kitchenScreenController = kitchenScreenController;
		}

		public override void HandleKeyPress(KeyEventArgs e)
		{
			switch(e.Key)
			{
				// Tab moves on to the serves screen and Shift+Tab back to the orders screen, the
				// same orders, products, serves loop the sibling controllers use.
				case Key.Tab:
					if(KeyboardHelper.IsShiftPressed)
					{
						Events.OnShowKitchenProductsByOrderScreen(null);
					}
					else
					{
						Events.OnShowKitchenProductsByServeScreen(null);
					}
					break;
				case Key.X:
					Events.OnShowKitchenProductsByServeScreen(null);
					break;
				case Key.Z:
					Events.OnShowKitchenProductsByOrderScreen(null);
					break;
				case Key.Space:
					OpenActionsDialog();
					break;
				case Key.PageUp:
					ScrollPageUp();
					break;
				case Key.PageDown:
					ScrollPageDown();
					break;
				case Key.Up:
					ScrollUp();
					break;
				case Key.Down:
					ScrollDown();
					break;
				case Key.Home:
					Events.OnResetKitchenDisplayScrollPosition(null);
					break;
				// Q, W, T, Y, U, E and R each set one fixed status on the selected item, from Idle
				// through the four processing stages to Processed and Served.
				case Key.Q:
					ChangeStatus(ProductProcessingStatus.Idle);
					break;
				case Key.W:
					ChangeStatus(ProductProcessingStatus.Processing1);
					break;
				case Key.T:
					ChangeStatus(ProductProcessingStatus.Processing2);
					break;
				case Key.Y:
					ChangeStatus(ProductProcessingStatus.Processing3);
					break;
				case Key.U:
					ChangeStatus(ProductProcessingStatus.Processing4);
					break;
				case Key.E:
					ChangeStatus(ProductProcessingStatus.Processed);
					break;
				case Key.R:
					ChangeStatus(ProductProcessingStatus.Served);
					break;
				// The numpad keys and the main-keyboard plus and minus keys both step the status.
				case Key.Add:
				case Key.OemPlus:
					SetNextStatus();
					break;
				case Key.Subtract:
				case Key.OemMinus:
					SetPreviousStatus();
					break;
				case Key.D0:
				case Key.NumPad0:
					// With a selection, the chart opens for its order item. Without one, the
					// select-and-show event is raised with a null item instead.
					if(model.SelectedItem != null)
					{
						Events.OnShowProductAssemblyChart(model.SelectedItem.OrderItem, e);
					}
					else
					{
						Events.OnSelectProductAndShowAsemblyChart(null, e);
					}
					break;
				case Key.Insert:
					ShowInsertButtonActionSelectDialog(e);
					break;
				default:
					// Unlisted keys return before e.Handled is set, leaving it to the base
					// handler.
					base.HandleKeyPress(e);
					return;
			}

			e.Handled = true;
		}

		/// <summary>
		/// Builds a two-entry chooser. In recall mode the first entry moves the dish back a state,
		/// otherwise forward, and the second entry opens the tech card. The chooser is disposed at
		/// the end of the using block, after ShowChooserPopup.
		/// </summary>
		private void ShowInsertButtonActionSelectDialog(KeyEventArgs e)
		{
			using(var chooser = Controller.ModelFactory.GetChooser<String>())
			{
				if(model.AllKitchenProducts.IsRecallMode)
				{
					chooser.AddItem(KitchenDisplayLocalResources.MoveDishToThePrevState, SetPreviousStatus, true);
				}
				else
				{
					chooser.AddItem(KitchenDisplayLocalResources.MoveDishToTheNextState, SetNextStatus, true);
				}

				if(model.SelectedItem != null)
				{
					// The lambda reads model.SelectedItem when the entry is chosen, not when it is
					// built.
					chooser.AddItem(CommonUILocalResources.OpenTechCard, () => Events.OnShowProductAssemblyChart(model.SelectedItem.OrderItem, e), true);
				}
				else
				{
					chooser.AddItem(CommonUILocalResources.OpenTechCard, () => Events.OnSelectProductAndShowAsemblyChart(null, e), true);
				}

				// The first entry, the status step, is preselected, so confirming at once runs it.
				chooser.SelectedItem = chooser.Items.FirstOrDefault();
				Controller.ViewManager.ShowChooserPopup(chooser, CommonUILocalResources.SelectActionTitle);
			}
		}

		private void ScrollPageUp()
		{
			model.ScrollPageUp();
		}

		private void ScrollPageDown()
		{
			model.ScrollPageDown();
		}

		private void ScrollUp()
		{
			// Without a selection the arrow keys do nothing; they do not fall back to the first
			// item.
			if(model.SelectedItem == null)
			{
				return;
			}

			// Takes the last item before the selected one: with A, B, C and B selected this gives
			// A. With A selected the sequence is empty and the selection stays. If the selected
			// item is not in Items, every item is taken and the last one is chosen.
			var prev = model.Items.TakeWhile(item => item != model.SelectedItem).LastOrDefault();
			if(prev != null)
			{
				model.SelectItem(prev);
			}
		}

		private void ScrollDown()
		{
			if(model.SelectedItem == null)
			{
				return;
			}

			// Skips up to and including the selected item and takes the next one: with A, B, C and
			// B selected this gives C. With C selected nothing follows and the selection stays.
			var next = model.Items.SkipWhile(item => item != model.SelectedItem).Skip(1).FirstOrDefault();
			if(next != null)
			{
				model.SelectItem(next);
			}
		}

		private void OpenActionsDialog()
		{
			if(model.SelectedItem == null)
			{
				return;
			}

			Events.OnShowKitchenProductActionsPopup(null, model.SelectedItem);
		}

		/// <summary>
		/// ChangeStatus, SetNextStatus and SetPreviousStatus share the same guards: with no
		/// selection, or a deleted order item, nothing happens.
		/// </summary>
		private void ChangeStatus(ProductProcessingStatus newStatus)
		{
			if(model.SelectedItem == null)
			{
				return;
			}

			var orderItemModel = model.SelectedItem.OrderItem;
			if(orderItemModel.Deleted)
			{
				// Мы должны выйти из колбека, так как операция пытается получить данные заказа из сервиса, что может занять время
				return;
			}
			// The selected order item is passed as a one-element sequence along with its order,
			// the full product set and the screen controller.
			Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatus(orderItemModel.Order, orderItemModel.AsSequence(), newStatus, this.model.AllKitchenProducts, this.kitchenScreenController);
		}

		private void SetNextStatus()
		{
			if (model.SelectedItem == null)
			{
				return;
			}

			var orderItemModel = model.SelectedItem.OrderItem;
			if (orderItemModel.Deleted)
			{
				// Мы должны выйти из колбека, так как операция пытается получить данные заказа из сервиса, что может занять время
				return;
			}
			// Same arguments as ChangeStatus, except the target status is not given here but left
			// to the status operations as the next one.
			Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatusToNext(orderItemModel.Order, orderItemModel.AsSequence(), this.model.AllKitchenProducts, this.kitchenScreenController, true);
		}

		private void SetPreviousStatus()
		{
			if(model.SelectedItem == null)
			{
				return;
			}

			var orderItemModel = model.SelectedItem.OrderItem;
			if(orderItemModel.Deleted)
			{
				// Мы должны выйти из колбека, так как операция пытается получить данные заказа из сервиса, что может занять время
				return;
			}
			// Mirrors SetNextStatus, stepping to the previous status instead. The Insert chooser
			// uses this step in recall mode.
			Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatusToPrevious(orderItemModel.Order, orderItemModel.AsSequence(), this.model.AllKitchenProducts, this.kitchenScreenController);
		}
	}
}
