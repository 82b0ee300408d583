/*
 * Switches a dynamic screen region between a hierarchical product menu, a loyalty actions menu and
 * a combo menu, and sends the global home, drill-up and drill-down UI events to whichever view is
 * current. A per-view state object, chosen from model.CurrentView, does the view-specific work.
 * When the model carries loyalty data, two streams feed one pipeline: cached loyalty results for
 * the order, and changes to the order entity. Each rebuilds a LoyaltyResult with an added combo
 * program made from server combo definitions, pushes it into the model and switches views.
 * Subscriptions and child menu controllers are handed to AddDisposable.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services;

namespace IxteMex.Controllers
{
    internal sealed class DynamicRegionController : Controller
    {
        private readonly IDynamicRegionModel model;
        /// <summary>
        /// One state object per view type, created on first use by CurrentState and reused after
        /// that.
        /// </summary>
        private StateDynamicRegionControllerBase stateHierarchicalMenu;
        private StateDynamicRegionControllerBase stateLoyaltyActions;
        private StateDynamicRegionControllerBase stateCombos;

        public DynamicRegionController(IDynamicRegionModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            this.model = model;
            IxteMex.Common.Ui.MvcFramework.Events.MenuHome += MenuHome;
            IxteMex.Common.Ui.MvcFramework.Events.DrillUp += DrillUp;
            IxteMex.Common.Ui.MvcFramework.Events.DrillDown += DrillDown;

            // Without loyalty data only the menu events are wired. No loyalty streams, child
            // controllers or loyalty and combo view events are set up, so those views are never
            // selected from here.
            if (model.Loyalty != null)
            {
                // Read once; both subscriptions below and their handlers stay bound to this order
                // id.
                var orderId = model.Loyalty.Order.Id;
                // DistinctUntilChanged keeps a repeated edit mode from re-running
                // OrderEditModeChanged.
                AddDisposable(model.Loyalty.OrderEditModeObservable
                    .DistinctUntilChanged()
                    .Subscribe(OrderEditModeChanged));

                AddDisposable(new LoyaltyActionsMenuController(model.Loyalty.LoyaltyActionsMenu, model.Loyalty.Order));
                AddDisposable(new ComboMenuController(model.Loyalty.ComboMenu));

                // The comparer drops results whose programs match the previous ones by id and
                // content. ObserveOn moves the handler onto the UI dispatcher because it changes
                // the model and the current view.
                AddDisposable(
                    Services.BraratroCard51DiscountsCaching.GetObservableForOrderLoyaltyChanges(orderId)
                        .DistinctUntilChanged(new LoyaltyResultEqualityComparer())
                        .ObserveOn(Brarovo.Framework.Common.UiDispatcher.DispatcherScheduler)
                        .Subscribe(LoyaltyProgramChanged));

                // Available combos depend on the order's items, so any change to this order entity
                // recomputes the suggestions.
                AddDisposable(
                    Services.FrontEntities.GetObserverableFor<IBaseOrderEntity>()
                        .Where(e => e.Entity.Id == orderId)
                        .ObserveOn(Brarovo.Framework.Common.UiDispatcher.DispatcherScheduler)
                        .Subscribe(_ => RefreshRmsComboSuggestions()));

                // Fills the combo menu and the suggestions at once, without waiting for the first
                // notification.
                var combos = Services.EntitiesManager.ServerEntities.GetAllNotDeleted<IComboDefinition>();
                model.Loyalty.ComboMenu.UpdateRmsCombos(combos);
                RefreshRmsComboSuggestions();

                IxteMex.Common.Ui.MvcFramework.Events.ShowLoyaltyActionsMenu += ShowLoyaltyActionsMenu;
                IxteMex.Common.Ui.MvcFramework.Events.ShowCombos += ShowCombos;
            }
        }

        /// <summary>
        /// Maps the model's current view to its lazily created state. Any view type not listed
        /// throws NotSupportedException, so a new DynamicRegionViewType needs a case and a state
        /// class here.
        /// </summary>
        private StateDynamicRegionControllerBase CurrentState
        {
            get
            {
                var viewType = model.CurrentView;
                switch (viewType)
                {
                    case DynamicRegionViewType.HierarchicalMenu:
                        return stateHierarchicalMenu ?? (stateHierarchicalMenu = new StateHierarchicalMenu(this));
                    case DynamicRegionViewType.LoyaltyActionsMenu:
                        return stateLoyaltyActions ?? (stateLoyaltyActions = new StateLoyaltyActions(this));
                    case DynamicRegionViewType.ComboMenu:
                        return stateCombos ?? (stateCombos = new StateComboMenu(this));
                    default:
                        throw new NotSupportedException($"Not supported view type: {model.CurrentView}");
                }
            }
        }

        private void DrillUp(object sender, RoutedEventArgs routedEventArgs)
        {
            CurrentState.DrillUp();
        }

        private void MenuHome(object sender, RoutedEventArgs routedEventArgs)
        {
            CurrentState.MenuHome();
        }

        /// <summary>
        /// Changes the view only if it differs, so a repeated event causes no redundant view
        /// change.
        /// </summary>
        private void ShowLoyaltyActionsMenu(object sender, RoutedEventArgs routedEventArgs)
        {
            if (model.CurrentView != DynamicRegionViewType.LoyaltyActionsMenu)
            {
                model.ChangeCurrentView(DynamicRegionViewType.LoyaltyActionsMenu);
            }
        }

        private void ShowCombos(object sender, RoutedEventArgs routedEventArgs)
        {
            if (model.CurrentView != DynamicRegionViewType.ComboMenu)
            {
                model.ChangeCurrentView(DynamicRegionViewType.ComboMenu);
            }
        }

        private void LoyaltyProgramChanged(LoyaltyResult loyaltyResult)
        {
            // Notifications can arrive on the dispatcher after disposal or before the order has a
            // builder; in either case nothing is updated.
            if (Disposed || model.Loyalty?.Order.Builder == null)
            {
                return;
            }

            loyaltyResult = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(model.Loyalty.Order.Id)
                            ?? new LoyaltyResult(Array.Empty<LoyaltyProgram>(), null);

            var orderId = model.Loyalty.Order.Id;

            // With nothing cached for the order, an empty result with no programs and no coupons
            // is used, and the combo program can still be added to it.
            var whitelistResult = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(orderId)
                            ?? new LoyaltyResult(Array.Empty<LoyaltyProgram>(), null);

            loyaltyResult = MergeRmsComboSuggestions(
                whitelistResult,
                model.Loyalty.Order.Builder.ToBaseOrder());

            model.Loyalty.Update(loyaltyResult);

            // Shows the loyalty actions menu as soon as it has content. If the visible loyalty or
            // combo menu became empty, falls back to the hierarchical menu. Example: current view
            // ComboMenu and the update empties the combo menu while the actions menu is also
            // empty, so the view becomes HierarchicalMenu.
            if (model.CurrentView != DynamicRegionViewType.LoyaltyActionsMenu && !model.Loyalty.LoyaltyActionsMenu.IsEmpty)
            {
                model.ChangeCurrentView(DynamicRegionViewType.LoyaltyActionsMenu);
            }
            else if ((model.CurrentView == DynamicRegionViewType.LoyaltyActionsMenu && model.Loyalty.LoyaltyActionsMenu.IsEmpty)
                || (model.CurrentView == DynamicRegionViewType.ComboMenu && model.Loyalty.ComboMenu.IsEmpty))
            {
                model.ChangeCurrentView(DynamicRegionViewType.HierarchicalMenu);
            }
        }

        /// <summary>
        /// Same merge and update as LoyaltyProgramChanged, run after order changes. Its fallback
        /// checks only an empty loyalty actions menu, so an empty combo menu stays on screen.
        /// </summary>
        private void RefreshRmsComboSuggestions()
        {
            if (Disposed || model.Loyalty?.Order.Builder == null)
            {
                return;
            }

            var orderId = model.Loyalty.Order.Id;
            var whitelistResult = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(orderId)
                                  ?? new LoyaltyResult(Array.Empty<LoyaltyProgram>(), null);
            var mergedResult = MergeRmsComboSuggestions(
                whitelistResult,
                model.Loyalty.Order.Builder.ToBaseOrder());

            model.Loyalty.Update(mergedResult);

            if (model.CurrentView != DynamicRegionViewType.LoyaltyActionsMenu && !model.Loyalty.LoyaltyActionsMenu.IsEmpty)
            {
                model.ChangeCurrentView(DynamicRegionViewType.LoyaltyActionsMenu);
            }
            else if (model.CurrentView == DynamicRegionViewType.LoyaltyActionsMenu && model.Loyalty.LoyaltyActionsMenu.IsEmpty)
            {
                model.ChangeCurrentView(DynamicRegionViewType.HierarchicalMenu);
            }
        }

        /// <summary>
        /// Returns the input unchanged when there are no combo definitions, no combos are available
        /// for the order, or none survives price-list filtering. Otherwise it adds one program
        /// holding the surviving combos.
        /// </summary>
        private static LoyaltyResult MergeRmsComboSuggestions(LoyaltyResult loyaltyResult, IBaseOrder order)
        {
            var comboDefinitions = Services.EntitiesManager.ServerEntities.GetAllNotDeleted<IComboDefinition>().ToList();
            if (comboDefinitions.Count == 0)
            {
                return loyaltyResult;
            }

            var availableCombos = RmsComboService.GetAvailableCombos(order, comboDefinitions);
            if (availableCombos.Count == 0)
            {
                return loyaltyResult;
            }

            // A price category applied to the order takes precedence over the order's default one.
            var effectivePriceCategory = order.AppliedPriceCategory?.PriceCategory ?? order.DefaultPriceCategory;
            var filteredComboSpecs = new System.Collections.Generic.List<ComboSpecification>();
            var filteredAvailableCombos = new System.Collections.Generic.List<AvailableCombo>();
            // Each surviving spec and its AvailableCombo are added at the same index, so the two
            // lists stay aligned.
            foreach (var (komboSpec, ac) in availableCombos)
            {
                // Tells the size filter which product and size are already matched to each combo
                // group.
                var matchedItemsFunc = BuildMatchedItemsFunc(ac, order);
                var filteredSpec = Brarovo.CashServer.Services.ComboPriceListFilter.FilterComboSizes(
                    komboSpec, effectivePriceCategory, null,
                    Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList,
                    true, matchedItemsFunc);
                // A null spec means filtering left nothing. A non-null spec must still pass the
                // availability check for the same price category.
                if (filteredSpec != null &&
                    Brarovo.CashServer.Services.ComboPriceListFilter.IsComboAvailable(
                        filteredSpec, effectivePriceCategory, null,
                        Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList,
                        true))
                {
                    filteredComboSpecs.Add(filteredSpec);
                    filteredAvailableCombos.Add(ac);
                }
            }

            if (filteredComboSpecs.Count == 0)
            {
                return loyaltyResult;
            }

            // Guid.Empty marks this program. It carries only combo specifications and available
            // combos, with every other collection empty and the final flag false.
            var rmsProgram = new LoyaltyProgram(
                Guid.Empty,
                string.Empty,
                filteredComboSpecs,
                Array.Empty<FreeProductsGroup>(),
                Array.Empty<Upsale>(),
                Array.Empty<LoyaltyOperationForOrderItem>(),
                filteredAvailableCombos,
                Array.Empty<ManualCondition>(),
                false);

            // Removes any earlier Guid.Empty program before appending the new one, so repeated
            // merges replace it. Example: programs A, B and an earlier empty-id one become A, B
            // and the new program.
            var mergedPrograms = loyaltyResult.Programs
                .Where(p => p.ProgramId != Guid.Empty)
                .Append(rmsProgram)
                .ToList();

            // An empty coupon collection is passed on as null.
            return new LoyaltyResult(
                mergedPrograms,
                loyaltyResult.Coupons.Any() ? loyaltyResult.Coupons : null);
        }

        /// <summary>
        /// Builds an order-item id to (dish, size) lookup once from the product items, with the
        /// last item winning on a duplicate id. Returns a function mapping a combo group id to the
        /// product and size of the item assigned to that group. It returns (null, null) when the
        /// group has no item or the item is not a product item.
        /// </summary>
        private static Func<Guid, (Brarovo.CashServer.Services.Data.IProduct, Brarovo.CashServer.Services.Data.IProductSize)> BuildMatchedItemsFunc(AvailableCombo availableCombo, IBaseOrder order)
        {
            var itemLookup = new System.Collections.Generic.Dictionary<Guid, (Brarovo.CashServer.Services.Data.IProduct, Brarovo.CashServer.Services.Data.IProductSize)>();
            foreach (var item in order.Items.OfType<IProductOrderItem>())
            {
                itemLookup[item.Id] = (item.Dish, item.ProductSize);
            }
            return groupId =>
            {
                if (availableCombo.OrderItemIds.TryGetValue(groupId, out var itemId) && itemId.HasValue &&
                    itemLookup.TryGetValue(itemId.Value, out var product))
                {
                    return product;
                }
                return (null, null);
            };
        }

        /// <summary>
        /// Switches to the hierarchical menu first, so the product group always opens there.
        /// </summary>
        private void DrillDown(object sender, IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IProductGroupModel> e)
        {
            if (model.CurrentView != DynamicRegionViewType.HierarchicalMenu)
            {
                model.ChangeCurrentView(DynamicRegionViewType.HierarchicalMenu);
            }
            model.HierarchicalMenu.DrillDown(e.Model);
        }

        /// <summary>
        /// Stop-list editing turns loyalty off and forces the hierarchical menu. Any other mode
        /// turns loyalty back on without changing the view.
        /// </summary>
        private void OrderEditModeChanged(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderEditMode mode)
        {
            if (mode == IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderEditMode.StopListEdit)
            {
                model.Loyalty.IsEnabled = false;
                if (model.CurrentView != DynamicRegionViewType.HierarchicalMenu)
                {
                    model.ChangeCurrentView(DynamicRegionViewType.HierarchicalMenu);
                }
            }
            else
            {
                model.Loyalty.IsEnabled = true;
            }
        }

        /// <summary>
        /// Two results are equal when they have as many programs and every program in x has a
        /// program in y with the same id. Those programs must also have set-equal AvailableCombos,
        /// FreeProducts, Upsales and Combos. Coupons are not compared.
        /// </summary>
        private sealed class LoyaltyResultEqualityComparer : System.Collections.Generic.IEqualityComparer<LoyaltyResult>
        {
            public bool Equals(LoyaltyResult x, LoyaltyResult y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                {
                    return false;
                }

                // The join below walks only x's programs, so without this count check a y with
                // extra programs could still compare equal.
                if (x.Programs.Count != y.Programs.Count)
                {
                    return false;
                }

                var joinedCollections = x.Programs.LeftOuterJoin(y.Programs, p => p.ProgramId, p => p.ProgramId);

                foreach (var item in joinedCollections)
                {
                    // An empty Second means y has no program with this id.
                    if (item.Second.IsEmpty)
                    {
                        return false;
                    }

                    var firstProgram = item.First;
                    var secondProgram = item.Second.Value;
                    if (!firstProgram.AvailableCombos.SetEqual(secondProgram.AvailableCombos))
                    {
                        return false;
                    }
                    if (!firstProgram.FreeProducts.SetEqual(secondProgram.FreeProducts))
                    {
                        return false;
                    }
                    if (!firstProgram.Upsales.SetEqual(secondProgram.Upsales))
                    {
                        return false;
                    }
                    if (!firstProgram.Combos.SetEqual(secondProgram.Combos))
                    {
                        return false;
                    }
                }

                return true;
            }

            public int GetHashCode(LoyaltyResult obj)
            {
                // Mixes only program ids, in sequence. Example: hashes h1 and h2 give ((0 * 397) ^
                // h1) * 397 ^ h2, since * binds tighter than ^.
                return obj.Programs.Aggregate(0, (current, p) => current * 397 ^ p.ProgramId.GetHashCode());
            }
        }

        /// <summary>
        /// In the combo menu, drill up stays inside the combo menu, while home leaves it for the
        /// hierarchical menu.
        /// </summary>
        private sealed class StateComboMenu : StateDynamicRegionControllerBase
        {
            public StateComboMenu(DynamicRegionController controller) : base(controller)
            {
            }

            public override void DrillUp()
            {
                Controller.model.Loyalty.ComboMenu.DrillUp();
            }

            public override void MenuHome()
            {
                Controller.model.ChangeCurrentView(DynamicRegionViewType.HierarchicalMenu);
            }
        }

        /// <summary>
        /// Base for the per-view states. It keeps the owning controller so nested states can reach
        /// its private model.
        /// </summary>
        public abstract class StateDynamicRegionControllerBase
        {
            protected readonly DynamicRegionController Controller;

            public abstract void DrillUp();

            public abstract void MenuHome();

            protected StateDynamicRegionControllerBase(DynamicRegionController controller)
            {
                Controller = controller;
            }
        }

        /// <summary>
        /// In the hierarchical menu, both actions go to the menu itself.
        /// </summary>
        private sealed class StateHierarchicalMenu : StateDynamicRegionControllerBase
        {
            public StateHierarchicalMenu(DynamicRegionController controller) : base(controller)
            {
            }

            public override void DrillUp()
            {
                Controller.model.HierarchicalMenu.DrillUp();
            }

            public override void MenuHome()
            {
                Controller.model.HierarchicalMenu.Home();
            }
        }

        /// <summary>
        /// In the loyalty actions menu, drill up stays inside that menu, while home returns to the
        /// hierarchical menu.
        /// </summary>
        private sealed class StateLoyaltyActions : StateDynamicRegionControllerBase
        {
            public StateLoyaltyActions(DynamicRegionController controller) : base(controller)
            {
            }

            public override void DrillUp()
            {
                Controller.model.Loyalty.LoyaltyActionsMenu.DrillUp();
            }

            public override void MenuHome()
            {
                Controller.model.ChangeCurrentView(DynamicRegionViewType.HierarchicalMenu);
            }
        }
    }
}
