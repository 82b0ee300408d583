/*
 * Drives the loyalty actions menu: drilling into action groups, picking products or free products,
 * showing product info on tap and hold, and passing on combo choices as shared events. The
 * constructor needs both the menu and order models and subscribes to five events. When a free
 * product is picked, the discount caching service updates the order builder under a progress bar.
 * The menu is then refreshed with the returned LoyaltyResult. An ordinary product only raises the
 * product event.
 */
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using System;

namespace IxteMex.Controllers
{
	internal sealed class LoyaltyActionsMenuController : Controller
	{
		private readonly ILoyaltyActionsMenuModel loyaltyActionsMenu;
		private readonly IOrderModel order;

		public LoyaltyActionsMenuController(ILoyaltyActionsMenuModel loyaltyActionsMenu, IOrderModel order)
		{
			if (loyaltyActionsMenu == null) throw new ArgumentNullException(nameof(loyaltyActionsMenu));
			if (order == null) throw new ArgumentNullException(nameof(order));
			this.loyaltyActionsMenu = loyaltyActionsMenu;
			this.order = order;

			Events.DrillDownInLoyaltyActionGroup += DrillDownInLoyaltyActionGroup;
			Events.LoyaltyActionWithProductItemSelected += LoyaltyActionWithProductItemSelected;
			Events.LoyaltyActionWithProductItemMouseHold += LoyaltyActionWithProductItemMouseHold;
			Events.LoyaltyActionWithProductItemTouchHold += LoyaltyActionWithProductItemTouchHold;
			Events.LoyaltyActionAvailableComboSelected += Events_LoyaltyActionAvailableComboSelected;
		}

		/// <summary>
		/// When the one-second hold task yields true, full product info opens. The popup goes
		/// through UiDispatcher because the continuation may run off the UI thread.
		/// </summary>
		private void LoyaltyActionWithProductItemMouseHold(object sender, ModelEventArgs<ILoyaltyActionWithProductModel> e)
		{
			TapAndHoldHelper.MouseHold((System.Windows.FrameworkElement)sender, TimeSpan.FromSeconds(1)).ContinueWith(t =>
			{
				if (t.Result)
				{
					UiDispatcher.Execute(() => { ViewManager.ShowFullProductInfoPopup(e.Model.Product.BaseProduct); });
				}
			});
		}

		/// <summary>
		/// Same as the mouse hold, except the touch helper also gets the original event args.
		/// </summary>
		private void LoyaltyActionWithProductItemTouchHold(object sender, ModelEventArgs<ILoyaltyActionWithProductModel> e)
		{
			TapAndHoldHelper.TouchHold((System.Windows.FrameworkElement)sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs).ContinueWith(t =>
			{
				if (t.Result)
				{
					UiDispatcher.Execute(() => { ViewManager.ShowFullProductInfoPopup(e.Model.Product.BaseProduct); });
				}
			});
		}

		private void LoyaltyActionWithProductItemSelected(object sender, ModelEventArgs<ILoyaltyActionWithProductModel> modelEventArgs)
		{
			// The selection event is raised before DrillUp, so the menu leaves the group for both
			// kinds of product.
			if (modelEventArgs.Model.Type == LoyaltyActionType.FreeProduct)
				Events.OnFreeProductSelected(sender, modelEventArgs.Model);
			else
				Events.OnProductSelected(sender, modelEventArgs.Model.Product);

			loyaltyActionsMenu.DrillUp();

			LoyaltyResult loyaltyResult;
			// Only a free product recomputes the order. Other types return here and the menu is
			// not updated.
			if (modelEventArgs.Model.Type == LoyaltyActionType.FreeProduct)
				loyaltyResult = ViewManager.ExecuteWithProgressBar(
					Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(order.Builder),
					CommonUILocalResources.PleaseWait);
			else
				return;
			loyaltyActionsMenu.Update(loyaltyResult);
		}

		private void DrillDownInLoyaltyActionGroup(object sender, ModelEventArgs<ILoyaltyActionGroupModel> modelEventArgs)
		{
			var actionGroup = modelEventArgs.Model;

			// An empty group does nothing. A group with one product action picks it directly
			// instead of opening the group, so a single free-product child is added and recomputed
			// at once. A single child of any other type falls through to DrillDown.
			if (actionGroup.Children.Count == 0)
				return;
			if (actionGroup.Children.Count == 1)
			{
				var firstItem = actionGroup.Children[0] as ILoyaltyActionWithProductModel;
				if (firstItem != null)
				{
					if (firstItem.Type == LoyaltyActionType.FreeProduct)
					{
						// Here the sender is the controller itself, not the UI element that raised
						// the drill-down.
						Events.OnFreeProductSelected(this, firstItem);
						LoyaltyResult loyaltyResult = ViewManager.ExecuteWithProgressBar(
							Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(order.Builder),
							CommonUILocalResources.PleaseWait);
						loyaltyActionsMenu.Update(loyaltyResult);
					}
					else
						Events.OnProductSelected(this, firstItem.Product);
					return;
				}
			}

			loyaltyActionsMenu.DrillDown(actionGroup);
		}
		
		private void Events_LoyaltyActionAvailableComboSelected(object sender, ModelEventArgs<IBaseAddComboActionModel> modelEventArgs)
		{
			var model = modelEventArgs.Model;
			// The combo comes from whichever of the two model types carries one. Any other combo
			// model passes null with its specification and program id.
			AvailableCombo availableCombo = null;
			if (model is IActionCollectComboModel collectComboModel)
				availableCombo = collectComboModel.AvailableCombo;
			else if (model is IActionAddProductAndCollectComboModel addCollectComboModel)
				availableCombo = addCollectComboModel.AvailableCombo;
			Events.OnAvailableComboSelected(sender, (availableCombo, model.ComboSpecification, model.ProgramId));
		}
	}
}
