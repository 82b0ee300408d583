/*
 * Code-behind for the menu screen's resource dictionary. Each handler finds the presenter behind
 * the element that raised a click, mouse hold or touch hold through GetPresenter, and forwards the
 * action to it. Item identity travels on the buttons themselves. Product and category ids come
 * from the CommandParameter attached property, and loyalty data comes from the button's
 * presentation model or DataContext. Search results come from the MenuSearchItemVisualizer that
 * hosts the button. Depending on the action, the presenter is narrowed to MenuPresenter,
 * ExpressOrderPresenter or PresenterBase. The handlers store nothing between events; each works
 * only from its sender and event arguments.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Brarovo.Common.Assemblies;
using Brarovo.Common.LiveTemplates.DomainTransmitted;
using IxteMex.Api;
using IxteMex.Api.UI;
using IxteMex.Common.Data.Events.ProductCategories;
using IxteMex.Common.Ui.MenuScreen;
using IxteMex.Common.Ui.MenuScreen.ExtraSale;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.ProductCombos;
using IxteMex.Common.Ui.SearchScreen;

namespace IxteMex.Common.Ui.Resources
{
    public partial class MenuDictionary : BaseResourceDictionary
    {
        /// <summary>
        /// Treats the tile as a category or as a product depending on what the resolved presenter
        /// reports from IsCategory.
        /// </summary>
        private void OnProductSelected(object sender, RoutedEventArgs e)
        {
            var presenter = GetPresenter(sender);
            if (presenter.IsCategory())
            {
                // The id is read from OriginalSource, the button actually clicked inside the
                // template, rather than from sender, which in a routed event is the element the
                // handler is attached to. The cast needs the attached value to be a UUID.
                var categoryId = ((Button)e.OriginalSource).GetValue(ButtonAttributes.CommandParameterProperty);

                // The category event carries both the presenter and the category id and is raised
                // before the presenter handles the click. In the product branch, the product event
                // carries only the presenter.
                ApplicationAssembly.FireEvent(new ProductCategoryClickEvent(presenter, (UUID) categoryId));
                presenter.OnCategoryClick(e.OriginalSource as Button);
            }
            else
            {
                ApplicationAssembly.FireEvent(new ProductButtonClickEvent(presenter));
                presenter.OnProductSelected(e.OriginalSource as Button);
            }
        }

        /// <summary>
        /// A button with no CommandParameter is ignored. The event is not marked handled here, so
        /// handlers further along the route still receive it.
        /// </summary>
        private void OnProductMouseHold(object sender, MouseButtonEventArgs e)
        {
            var btn = (Button)sender;
            var uid = btn.GetValue(ButtonAttributes.CommandParameterProperty);
            if (uid != null)
            {
                GetPresenter(sender).ShowProductOptions((UUID) uid);
            }
        }

		private void OnProductTouchHold(object sender, TouchEventArgs e)
		{
			// The touch timestamp is passed to IsLongTap, so a short touch does nothing here. Only
			// a long tap on a button with an id opens the options and marks the event handled.
			var ticks = e.Timestamp;
			if(ApplicationAssembly.IsLongTap(ticks))
			{
			    var btn = (Button) sender;
			    var uid = btn.GetValue(ButtonAttributes.CommandParameterProperty);
			    if(uid != null)
			    {
                    GetPresenter(sender).ShowProductOptions((UUID) uid);
			        e.Handled = true;
			    }
			}
		}

        private void OnFastMenuProductSelected(object sender, RoutedEventArgs e)
        {
            var presenter = GetPresenter(sender);
            // Fast-menu taps add the product straight away by the id on the clicked button,
            // without the category or product events that OnProductSelected fires.
            presenter.OnAddCommand((UUID) e.OriginalSource.As<Button>().GetValue(ButtonAttributes.CommandParameterProperty));
        }

        private void OnFastMenuProductMouseHold(object sender, MouseButtonEventArgs e)
        {
            // Unlike the plain menu hold handlers, both fast-menu hold handlers skip the null and
            // long-tap checks and mark the event handled whenever they reach the end.
            var uuid = (UUID) sender.As<Button>().GetValue(ButtonAttributes.CommandParameterProperty);
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            presenter.ShowProductOptions(uuid);
            e.Handled = true;
        }

        private void OnFastMenuProductTouchHold(object sender, TouchEventArgs e)
        {
            var uuid = (UUID)sender.As<Button>().GetValue(ButtonAttributes.CommandParameterProperty);
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            presenter.ShowProductOptions(uuid);
            e.Handled = true;
        }

        private void OnDrillDown(object sender, RoutedEventArgs e)
        {
            var buttonSender = e.OriginalSource as Button;
            // The clicked button is used both to find the presenter and as the category source.
            // This is the same call as the category branch of OnProductSelected, but no click
            // event is fired.
            GetPresenter(buttonSender).OnCategoryClick(buttonSender);
        }

        private void OnLoyaltyActionAvailableComboSelected(object sender, RoutedEventArgs e)
        {
            // The clicked button's presentation model must be a LoyaltyActionViewModelBase, and
            // only its Model reaches the presenter. The handler below does the same but adds the
            // action as a product instead of an available combo.
            var loyaltyAction = e.OriginalSource.As<Button>().GetPresentationModel().As<LoyaltyActionViewModelBase>();
            GetPresenter(sender).AddLoyaltyActionAvailableCombo(loyaltyAction.Model);
        }

        private void OnLoyaltyActionComboSelected(object sender, RoutedEventArgs e)
        {
            var loyaltyAction = e.OriginalSource.As<Button>().GetPresentationModel().As<LoyaltyActionViewModelBase>();
            GetPresenter(sender).AddLoyaltyActionProduct(loyaltyAction.Model);
        }

        private void OnDrillDownInLoyaltyActionComboGroup(object sender, RoutedEventArgs e)
        {
            var branch = e.OriginalSource.As<Button>().DataContext.As<LoyaltyActionComboGroupBranch>();
            // Tapping the Empty placeholder branch does nothing.
            if (branch == LoyaltyActionComboGroupBranch.Empty)
            {
                return;
            }
            GetPresenter(sender).As<MenuPresenter>().ShowLoyaltyActionComboGroupBranch(branch);
        }

        private void OnDrillDownInLoyaltyActionGroup(object sender, RoutedEventArgs e)
        {
            var branch = e.OriginalSource.As<Button>().DataContext.As<LoyaltyActionGroupVm>();
            // Groups flagged IsEmpty are ignored in the same way. Otherwise only the group's id,
            // cast to UUID, is passed on.
            if (branch.IsEmpty)
            {
                return;
            }
            GetPresenter(sender).ShowLoyaltyActionGroupBranch((UUID) branch.Group.Id);
        }

        private void OnLoyaltyActionWithProductItemSelected(object sender, RoutedEventArgs e)
        {
            var loyaltyPresenter = GetPresenter(sender).As<MenuPresenter>();
            var loyaltyActionVm = sender.As<Button>().GetPresentationModel().As<LoyaltyActionWithProductsVm>();
            // An action with zero or one product item is added at once and the product search is
            // cleared. With more items, for example three, the variants are shown instead so one
            // can be picked.
            if (loyaltyActionVm.ProductsItemsCount <= 1)
            {
                loyaltyPresenter.AddLoyaltyAction(loyaltyActionVm.Model);
                loyaltyPresenter.ClearProductSearch();
            }
            else
            {
                loyaltyPresenter.ShowLoyaltyActionVariants(loyaltyActionVm.Model);
            }
        }

        private void OnLoyaltyActionWithProductItemMouseHold(object sender, MouseButtonEventArgs e)
        {
            var model = sender.As<Button>().GetPresentationModel().As<LoyaltyActionWithProductsVm>();
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            // A hold always opens the variants, whatever the item count, even when a tap would add
            // the action directly.
            presenter.ShowLoyaltyActionVariants(model.Model);
            e.Handled = true;
        }

        private void OnLoyaltyActionWithProductItemTouchHold(object sender, TouchEventArgs e)
        {
            var model = sender.As<Button>().GetPresentationModel().As<LoyaltyActionWithProductsVm>();
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            presenter.ShowLoyaltyActionVariants(model.Model);
            e.Handled = true;
        }

        private void OnFastMenuProductGroupSelected(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource.As<Button>();
            var pvm = button.DataContext.As<ProductGroupVm>();
            // The group view model is taken from the clicked button's DataContext and handed whole
            // to the presenter.
            GetPresenter(button).As<MenuPresenter>().OnFastMenuProductGroupSelected(pvm);
        }

        private void OnProductSearchProductClick(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as Button;
            if (button == null)
            {
                return;
            }
            // The search item visualizer is normally the button's templated parent. When the
            // button sits in an ItemsControl, the visualizer is taken from that control's item
            // template instead. Without a visualizer or an item, the click is dropped.
            var ms = button.TemplatedParent as MenuSearchItemVisualizer;
            if (ms == null)
            {
                var itemsControl = button.TemplatedParent.As<ItemsControl>();
                if (itemsControl != null)
                {
                    ms = itemsControl.ItemTemplate.As<DataTemplate>().Template.As<MenuSearchItemVisualizer>();
                }
            }
            if (ms == null || ms.Item == null)
            {
                return;
            }
            // Adding from search requires access to the AddProductsFromSearch section; without it
            // the click has no effect.
            if (ApplicationAssembly.HasAccessToSection(BrarovoSectionId.AddProductsFromSearch))
            {
                // When the item can go to an express order, the presenter must be an
                // ExpressOrderPresenter, or p stays null and nothing is added. Otherwise the
                // presenter is used as a plain PresenterBase.
                var p = ms.CanBeAddedToExpressOrder
                    ? GetPresenter(sender) as ExpressOrderPresenter
                    : (PresenterBase)GetPresenter(sender);
                if (p != null)
                {
                    p.AddSearchItemToInternalOrder(ms.Item);
                }
            }
        }

        private void OnProductSearchMouseHold(object sender, MouseButtonEventArgs e)
        {
            var button = sender as Button;
            // Same visualizer lookup as the click handler above, starting from sender.
            var ms = button.TemplatedParent as MenuSearchItemVisualizer;
            if (ms == null)
            {
                var itemsControl = button.TemplatedParent.As<ItemsControl>();
                if (itemsControl != null)
                {
                    ms = itemsControl.ItemTemplate.As<DataTemplate>().Template.As<MenuSearchItemVisualizer>();
                }
            }
            if (ms == null || ms.Item == null)
            {
                return;
            }
            // Only items wrapping a product yield an id. If GetPureObject returns null, productId
            // stays null and no options open.
            var productId = ms.Item.As<RestSearchItemProduct>().GetPureObject()?.Id;
            if (productId != null)
            {
                GetPresenter(sender).ShowProductOptions((UUID)productId);
            }
        }

        private void OnProductSearchTouchHold(object sender, TouchEventArgs e)
        {
            var button = sender as Button;
            var ms = button.TemplatedParent as MenuSearchItemVisualizer;
            if (ms == null)
            {
                var itemsControl = button.TemplatedParent.As<ItemsControl>();
                if (itemsControl != null)
                {
                    ms = itemsControl.ItemTemplate.As<DataTemplate>().Template.As<MenuSearchItemVisualizer>();
                }
            }
            if (ms == null || ms.Item == null)
            {
                return;
            }
            // Touch version of the same lookup. Here the product's Id is passed directly rather
            // than cast from a nullable value.
            var product = ms.Item.As<RestSearchItemProduct>().GetPureObject();
            if (product != null)
            {
                GetPresenter(sender).ShowProductOptions(product.Id);
            }
        }

        private void OnDrillUp(object sender, RoutedEventArgs e)
        {
            // Going up one level hands the clicked button to OnChangeCategory, whereas OnMenuHome
            // jumps to the top category with no argument.
            GetPresenter(sender).OnChangeCategory(e.OriginalSource as Button);
        }

        private void OnMenuHome(object sender, RoutedEventArgs e)
        {
            GetPresenter(sender).GoToTopLevelCategory();
        }

        private void OnShowLoyaltyActionsMenu(object sender, RoutedEventArgs e)
        {
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            // The same button both shows and hides the available loyalty combos.
            presenter.ToggleLoyaltyActionAvailableCombos();
        }

        private void OnShowCombos(object sender, RoutedEventArgs e)
        {
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            presenter.ShowCombos();
        }

        private void OnFastFindProduct(object sender, RoutedEventArgs e)
        {
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            presenter.FindProduct();
        }

        private void OnFindProductPopup(object sender, RoutedEventArgs e)
        {
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            presenter.ShowProduct();
        }

        private void OnFindProduct(object sender, RoutedEventArgs e)
        {
            // Unlike the fast find above, this search needs an ExpressOrderPresenter rather than a
            // MenuPresenter.
            var presenter = GetPresenter(sender).As<ExpressOrderPresenter>();
            presenter.FindProduct();
        }

        private void OnOpenAdvancedProductFind(object sender, RoutedEventArgs e)
        {
            // The advanced search is not opened directly. A message naming the current presenter
            // as its context, with the Total marketable-flag filter, is sent to the relative
            // recipient.
            var message = new OpenAdvancedProductFindMessage
            {
                RelativeContextPresenter = GetPresenter(sender),
                SearchByMarketableFlagFormContext = SearchByMarketableFlagFormContext.Total,
            };
            MessageClients.RelativeRecipient.SendMessage(message);
        }

        private void OnFastMenuPageSelected(object sender, RoutedEventArgs e)
        {
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            // The page is selected from the clicked button itself rather than from an id read off
            // it.
            presenter.SelectFastMenuPage(e.OriginalSource.As<Button>());
        }

        private void OnQuickPayment(object sender, RoutedEventArgs e)
        {
            var presenter = GetPresenter(sender).As<MenuPresenter>();
            presenter.ShowQuickPayment();
        }
    }
}
