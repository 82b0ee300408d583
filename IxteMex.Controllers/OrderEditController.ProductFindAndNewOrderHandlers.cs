/*
 * Event handlers for the order editing screen. They react to view events such as buttons, item
 * taps, hold gestures and screen changes, and most of them hand the work to CurrentState, passing
 * LockedObjectsToken so the change runs under the controller's locks. A few handlers edit
 * order.Builder directly and then call order.Update or order.Save. Screen changes drive two
 * follow-up checks: adding the tables' default products once for orders flagged in
 * AllOrders.NeedActionOnNewOrder, and warning about items with open-price conflicts. Hold gestures
 * wait one second in a task continuation and then show the product info popup through
 * UiDispatcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Concurrency;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Cashing;
using Brarovo.CashServer.Services.Cashing.Caches;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.QueryResult;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Products;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.Collections;
using IxteMex.Common.Security;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ControlModels;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Stops;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;
using IxteMex.Common.Ui.MocksFramework;
using IxteMex.Common.WpfHelpers.Input.Events;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using IxteMex.PrintTemplates;
using Brarovo.Input;
using Brarovo.Data;
using Brarovo.CashServer.Data;
using IxteMex.Common.Ui.MvcFramework.Interfaces;
using Brarovo.Common.Localization;

namespace IxteMex.Controllers
{
	internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable
	{
		/// <summary>
		/// Toggles the current user in the order's exit-without-print list. Removing the user needs
		/// no permission. Adding needs CAN_EXIT_NO_PRINT, held directly or granted through the
		/// permission check dialog. Both branches end with a save under the lock token.
		/// </summary>
		private void Events_ExitNoPrintClick(object sender, RoutedEventArgs e)
		{
            Guid currentUserId = CurrentUser.Id;

            IList<Guid> exitNoPrintUsers = order.Builder.ExitNoPrintUsers;
            if (exitNoPrintUsers.Contains(currentUserId))
            {
                exitNoPrintUsers.Remove(currentUserId);
            }
            else
            {
                var permission = Brarovo.Data.Permission.CAN_EXIT_NO_PRINT;
                if (!CurrentUser.Allowed(permission))
                {
                    var allowed = MessageBox.ShowCheckPermission(permission, permission.GetLocalName());
                    // Only a null dialog result counts as refusal; it returns before anything is
                    // added or saved, and any non-null result goes on to add the user.
                    if (allowed == null) 
                        return;
                }
                exitNoPrintUsers.Add(currentUserId);
            }
			order.Save(LockedObjectsToken);
		}

		/// <summary>
		/// Edits the e-invoice organization linked to the stored order entity. If the id is
		/// Guid.Empty or the customer lookup returns null, the user first searches for or creates
		/// an organization, and cancelling that search ends the handler. For a newly created
		/// organization the popup hides the customers button and is told the company is not
		/// existing.
		/// </summary>
		private void Events_EInvoiceOrganizationDetailsEdit(object sender, RoutedEventArgs e)
		{
			var baseOrderEntity = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);
			var organization = baseOrderEntity.EInvoiceOrganizationId != Guid.Empty ?
				ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(baseOrderEntity.EInvoiceOrganizationId) :
				null;
			
			EInvoicePopupResult result;
			if (organization == null)
			{
				var (newOrganization, isNew) = Controllers.GetCustomersOperations().SearchOrGetNewOrganizationForEInvoiceWithResult();
				if (newOrganization == null)
					return;
					
				result = ViewManager.ShowEInvoiceEditPopup(newOrganization, canShowCustomersButton: !isNew, canShowCancelEinvoiceButton: true,
                    defaultPrintReceiptCheque: false, isExistingCompany: !isNew);
			}
			else
			{
				result = ViewManager.ShowEInvoiceEditPopup(organization, canShowCustomersButton: true, canShowCancelEinvoiceButton: true,
                    defaultPrintReceiptCheque: false, isExistingCompany: true);
			}
			// A null popup result means the user cancelled, so the order is left unchanged.
			if (result == null)
				return;

			// An empty result unlinks the organization by storing Guid.Empty; otherwise the chosen
			// customer id is linked. The builder is turned back into a base order and pushed into
			// the model before saving, so the model and the saved data agree.
			order.Builder.EInvoiceOrganizationId = result.IsEmpty ? Guid.Empty : result.OrganizationDetailsInfo.CustomerId;
			order.Update(order.Builder.ToBaseOrder());
			order.Save(LockedObjectsToken);
		}

		private void Events_ScanMark(object sender, RoutedEventArgs e)
		{
            Activity?.AddMetricEvent("brarovo.events_scan_mark");
			CurrentState.ScanMarkCode(LockedObjectsToken);
		}

		private void OnFindProductPopup(object sender, ModelEventArgs<IDynamicRegionModel> e)
		{
            Activity?.AddMetricEvent("brarovo.on_find_product_popup");
			// The popup returns null on cancel. With a barcode, the product is added with the
			// chosen amount and the barcode text. Without one, only the base product goes through
			// the state's fast selection, which receives no amount.
			FoundProductInfo result = ViewManager.ShowProductSearchPopup(e.Model.Filter, e.Model.HierarchicalMenu.ProductPriceProvider);
			if (result == null)
				return;
			
			if (result.Barcode != null)
				AddProduct(result.Product, result.Amount, result.Barcode.Barcode);
			else
				CurrentState.FastProductSelected(result.Product.BaseProduct, LockedObjectsToken);
		}

		private void OnFastFindProduct(object sender, ModelEventArgs<IMenuModel> e)
		{
            Activity?.AddMetricEvent("brarovo.on_fast_find_product");
            // The advanced dialog opens only when the inline search view is hidden and the
            // advanced dialog is enabled. In every other case the flag is set to true, so calling
            // this again while the view is shown only sets it again.
            if (!Services.Config.ShowProductSearchView && Services.Config.UseAdvancedProductSearchDialog)
            {
                OpenAdvancedProductFind(e.Model.DynamicRegion);
            }
            else
            {
                Services.Config.ShowProductSearchView = true;
            }
		}

		private void Events_OnModifierSelectedMouseHold(object sender, ModelEventArgs<IAvailableModifierModelBase> e)
		{
            Activity?.AddMetricEvent("brarovo.events_on_modifier_selected_mouse_hold", "brarovo.product_tree_node", e.Model.ProductTreeNode);
			var productTreeNode = e.Model.ProductTreeNode;
			// Only nodes that are product models get the info popup; any other modifier node is
			// ignored.
			if (!(productTreeNode is IProductModel productModel))
			{
				return;
			}
			// The continuation runs off the UI thread, so the popup is marshalled through
			// UiDispatcher. A false result, meaning the hold ended before one second, shows
			// nothing.
			TapAndHoldHelper.MouseHold(((FrameworkElement)sender), TimeSpan.FromSeconds(1)).ContinueWith(t =>
			{
				if (t.Result)
				{
					UiDispatcher.Execute(() => Controller.ViewManager.ShowFullProductInfoPopup(productModel.BaseProduct));
				}
			});
		}

		/// <summary>
		/// Touch version of the mouse-hold handler above. It passes the original touch event args
		/// to the helper and records no metric event.
		/// </summary>
		private void Events_OnModifierSelectedTouchHold(object sender, ModelEventArgs<IAvailableModifierModelBase> e)
		{
			var productTreeNode = e.Model.ProductTreeNode;
			if (!(productTreeNode is IProductModel productModel))
			{
				return;
			}
			TapAndHoldHelper.TouchHold(((FrameworkElement)sender), TimeSpan.FromSeconds(1), e.OriginalEventArgs).ContinueWith(t =>
			{
				if (t.Result)
				{
					UiDispatcher.Execute(() => Controller.ViewManager.ShowFullProductInfoPopup(productModel.BaseProduct));
				}
			});
		}

		/// <summary>
		/// The customer display is only updated when the total actually changes. For example, if
		/// the total is 100 both before and after discounts are recalculated, no display call is
		/// made.
		/// </summary>
		private void UpdateDiscountsAndShowTotalSum()
		{
            var previousTotalSum = order.TotalSum;
			order.UpdateDiscountsAndTotalSum();

            if (previousTotalSum != order.TotalSum)
            {
			    Controller.Services.LocalDevices.CustomerDisplay.ShowTotalSum(order.TotalSum);
            }
		}

		private void Events_OrderTableChanged(object sender, ModelEventArgs<bool> e)
		{
			ActionOnNewOrder();
		}

		private void ViewManager_ScreenChanged(object sender, ScreenChangedEventArgs e)
		{
            Activity?.AddMetricEvent("brarovo.view_manager_screen_changed", "brarovo.current_screen_category", Controller.ViewManager.CurrentScreenCategory);

            // On MainOrders the new-order action runs first. It removes the order from
            // NeedActionOnNewOrder, so the open-price check that follows is not stopped by its
            // early return. On Hall only the check runs, and it does nothing while the order is
            // still flagged.
            switch (Controller.ViewManager.CurrentScreenCategory)
            {
                case ScreenCategory.MainOrders:
                    ActionOnNewOrder();
                    ActionCheckOrderItemsOpenPrice();
                    break;
                case ScreenCategory.Hall:
                    ActionCheckOrderItemsOpenPrice();
                    break;
            }
		}

		private void ActionCheckOrderItemsOpenPrice()
		{
            if (AllOrders.NeedActionOnNewOrder.Contains(order.Id))
            {
                return;
            }

            if (!order.ProductsWithOpenPriceConflict.Any())
            {
                return;
            }

            // Item names are deduplicated, but the singular or plural choice uses the count of
            // conflicting items. For example, two items of the same product give the plural
            // message listing one name.
            var itemsNames = string.Join(", ", order.ProductsWithOpenPriceConflict.Select(item => item.LocalizedName).Distinct());
            string msg = string.Format(order.ProductsWithOpenPriceConflict.Count == 1
                ? OrderScreenLocalResources.OrderItemOpenPricePurchaseConflict
                : OrderScreenLocalResources.OrderItemsOpenPricePurchaseConflict, itemsNames);

            // The warning is only informational when the order is a bill, has any printed item, or
            // is a delivery whose status is outside the four cooking statuses. Otherwise the user
            // can choose to delete the conflicting items or skip.
            if (order.IsBill
				|| order.Builder.Items.Any(i => i.Printed())
				|| order.IsDeliveryOrder && delivery != null && !delivery.DeliveryOrderStatus.In(DeliveryOrderStatus.WaitingTimeToCook, DeliveryOrderStatus.TimeToCook, DeliveryOrderStatus.CookingStarted, DeliveryOrderStatus.CookingCompleted))
            {
                MessageBox.ShowOk(msg, CommonUILocalResources.Attention);
            }
            else if (MessageBox.ShowOkCancel(msg, CommonUILocalResources.Attention,
                         order.ProductsWithOpenPriceConflict.Count == 1
                             ? OrderScreenLocalResources.DeleteOrderItem
                             : OrderScreenLocalResources.DeleteOrderItems, CommonUILocalResources.Skip))
            {
                // Converts the conflicting items to the IOrderItemModel list that deletion
                // expects.
                DeleteOrderItems(order.ProductsWithOpenPriceConflict.Select<IOrderItemWithChildrenModelBase, IOrderItemModel>(item => item).ToList(), LockedObjectsToken);
            }
		}

		private void DeleteOrderItems(IList<IOrderItemModel> orderItems, ILockedObjectsToken token)
        {
			// If there is no current state, nothing is deleted and no error is raised.
			CurrentState?.DeleteOrderItems(orderItems, token);
        }

		private void ActionOnNewOrder()
		{
            Activity?.AddMetricEvent("brarovo.action_on_new_order");
            // Orders not flagged for new-order handling are left alone. The flag is removed before
            // the default products are added, so a later call for the same order, such as another
            // screen change, adds nothing.
            if (!AllOrders.NeedActionOnNewOrder.Contains(order.Id))
			{
				return;
			}
			AllOrders.NeedActionOnNewOrder.Remove(order.Id);
			AddDefaultProducts();
		}

		private void AddDefaultProducts()
		{
            // Null defaults are dropped and duplicates across tables collapse under Distinct, so
            // two tables with the same default product add it once. Each remaining product is then
            // validated.
            var defaultProducts = order.Tables.Select(t => t.Table.DefaultProduct)
                .Where(product => product != null)
                .Distinct()
                .Where(IsValidDefaultProduct)
                .ToList();

            foreach (var product in defaultProducts)
				CurrentState.FastProductSelected(product, LockedObjectsToken);
		}

		/// <summary>
		/// Rejects deleted products, time-paid services in the fast-food routine or a fast-food
		/// order, the two rounding products, and products with no cooking place type. Any other
		/// product is accepted only if it is in the section menu for the order's section, price
		/// category and pricing time.
		/// </summary>
		private bool IsValidDefaultProduct(IProduct product)
		{
		    if (product.Deleted)
				return false;
			
		    if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
			{
				if (Controller.ModelFactory.GroupSettings.Routine == CashServerRoutine.FastFood || 
				    order.IsFastFoodOrder)
					return false;
			}
			if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id 
			    || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
				return false;
			if (product.CookingPlaceType == null)
				return false;

			return Services.Products.IsIncludedInSectionMenu(product, order.Builder.RestaurantSection,
				order.Builder.GetPriceCategory(), null, pricingTime: order.Builder.PricingTime);
		}

		private void Events_AddOrder(object sender, ModelEventArgs<IOrderModel> e)
		{
            OrderOperationsController.TryAddOrderAndCheckReserve(new TableModelsList(e.Model.FirstTable), null, -1);
		}

		private void Events_CreateNewOrder(object sender, RoutedEventArgs e)
		{
			CurrentState.CreateNewOrderAndNavigateToIt();
		}

		private void Events_FastChequeClick(object sender, RoutedEventArgs e)
		{
			CurrentState.FastChequeClick();
		}

		private void Events_SelectAnotherOrderOnSameTable(object sender, ModelEventArgs<IOpenedOrderInfoModel> e)
		{
			CurrentState.SelectAnotherOrderOnSameTable(e.Model);
		}

		private void Events_OrderGoToBanquet(object sender, RoutedEventArgs e)
		{
			CurrentState.OrderGoToBanquet(LockedObjectsToken);
		}

		#region TopCookingPriority

		private void Events_SwitchTopCookingPriority(object sender, RoutedEventArgs e)
		{
			CurrentState.SwitchTopCookingPriority(LockedObjectsToken);
		}

		#endregion

		private void Events_OrderPrepay(object sender, RoutedEventArgs e)
		{
            OrderPrepay();
		}

        private void Events_OrderEmergencyPrepay(object sender, ModelEventArgs<ICashRegister> e) 
        {
            OrderPrepay(e.Model);
        }

        /// <summary>
        ///  Предоплата заказа
        /// </summary>
        /// <param name="cashRegister"> Принудительно выбранная касса. </param>
        private void OrderPrepay(ICashRegister cashRegister = null)
        {
            // Guards run in order: the cafe session must be open, otherwise the user is navigated
            // to the open wizard; then open-price conflicts must be resolved. Timer updates and
            // external edits stay suspended for the whole prepay dialog, including the
            // confirmation and the final refresh.
            if (!OrderOperationsController.CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot())
            {
                return;
            }

            if (CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
            {
                return;
            }

            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                // Orders with a detailed VAT invoice need explicit confirmation. Cancelling
                // returns early, and the using blocks still end the suspensions.
                if (order.Builder.DetailedVatInvoiceInfo != null)
                {
                    if (!Controller.MessageBox.ShowOkCancel(OrderScreenLocalResources.AddPrepayForOrderWithDetailedVatInvoice,
                        CommonUILocalResources.Warning))
                    {
                        return;
                    }
                }

                Controller.ViewManager.ShowPrepayPopup(order.Builder, cashRegister, LockedObjectsToken);

                // Re-reads the stored order entity so the model shows whatever the prepay popup
                // saved.
                order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Id));
            }
        }
        	
		private void Events_GoBackFromOrder(object sender, RoutedEventArgs e)
		{
			// CanExit gets the message about clearing order customers; if it returns false, the
			// user stays on the order.
			if (!CanExit(OrderScreenLocalResources.ClearOrderCustomersOnExit))
				return;
			
			CurrentState.GoBackFromOrder();
		}

		private void Events_SwitchToAdditionalOperations(object sender, RoutedEventArgs e)
		{
			if (!CanExit(OrderScreenLocalResources.ClearOrderCustomersOnExit))
				return;

			Controller.ViewManager.NavigateToAdditionalOperations();
		}

		private void Events_LockUI(object sender, RoutedEventArgs e)
		{
			if (!CanExit(OrderScreenLocalResources.ClearOrderCustomersOnLock))
				return;
		    
			Controller.ViewManager.LockUI();
		}

		#region Доставка

		private void Events_OpenDelivery(object sender, RoutedEventArgs e)
		{
			if (!CanExit(OrderScreenLocalResources.ClearOrderCustomersOnExit))
				return;
			
			Controller.ViewManager.NavigateToDeliveriesScreenView();
		}

		#endregion

		private void Events_UnsealTare(object sender, RoutedEventArgs e)
		{
			Controller.ViewManager.ShowEgaisMarkUnsealModelPopup(BarcodeProductSearchController);
		}

		private void Events_SetOrderDiscount(object sender, RoutedEventArgs e)
		{
			// Suspends timer refreshes and external edits while the discount is being set, and
			// resumes them when the using blocks are disposed.
			using (SuspendUpdatesByTimer())
			using (SuspendExternalOrderEdit())
				CurrentState.SetOrderDiscount(LockedObjectsToken);
		}

		private void Events_ShowCustomerInfo(object sender, RoutedEventArgs routedEventArgs)
		{
			using (SuspendUpdatesByTimer())
			using (SuspendExternalOrderEdit())
				CurrentState.ShowCustomerInfo();
		}

        private void Events_OrderItemMultipleSelectionAreaClick(object sender, ModelEventArgs<IOrderItemModel> e)
        {
            // Throws InvalidOperationException for an item that is not among the currently visible
            // items, before the state sees the click.
            CheckPresentedAtCurrentVisibleOrderItemsLinear(e.Model);
            CurrentState.OrderItemMultipleSelectionAreaClick(e.Model);
        }

		private void Events_OrderItemClick(object sender, ModelEventArgs<IOrderItemModel> e)
		{
			CheckPresentedAtCurrentVisibleOrderItemsLinear(e.Model);
			// A second click on the already selected item shows its tooltip instead of passing the
			// click on, but only if the item can show an info tooltip and provides a tooltip
			// message. In every other case the click goes to the state.
			if (order.SelectedItem == e.Model && e.Model.CanShowInfoTooltip())
			{
				if (order.SelectedItem is IMessageTooltipDataModel model)
				{
					Events.OnShowTooltip(this, Controller.ModelFactory.GetMessageTooltipModel(sender as FrameworkElement, model.GetTooltipMessage()));
					return;
				}
			}
			CurrentState.OrderItemClick(e.Model, LockedObjectsToken);
		}

		private void Events_OrderItemMouseHold(object sender, ModelEventArgs<IOrderItemModel> e)
		{
			// Unlike the modifier hold handlers, this one shows full info for the order item model
			// itself, not for a base product.
			TapAndHoldHelper.MouseHold(((FrameworkElement)sender), TimeSpan.FromSeconds(1)).ContinueWith(t =>
			{
				if (t.Result)
				{
					UiDispatcher.Execute(() => Controller.ViewManager.ShowFullProductInfoPopup(e.Model));
				}
			});
		}

        private void Events_OrderItemTouchHold(object sender, ModelEventArgs<IOrderItemModel> e) 
		{
			TapAndHoldHelper.TouchHold((FrameworkElement)sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs).ContinueWith(t =>
			{
				if (t.Result)
				{
					UiDispatcher.Execute(() => Controller.ViewManager.ShowFullProductInfoPopup(e.Model));
				}
			});
        }

        private void CheckPresentedAtCurrentVisibleOrderItemsLinear(IOrderItemModel orderItem)
        {
            // The check is a Contains call on the visible item list each time an item is clicked.
            if (!order.CurrentVisibleOrderItemsLinear.Contains(orderItem))
            {
                throw new InvalidOperationException("Item was not presented at CurrentVisibleOrderItemsLinear");
            }
        }
	}
}
