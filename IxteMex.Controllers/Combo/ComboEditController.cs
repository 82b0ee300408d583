/*
 * Runs the popup that builds a new combo or edits an existing one inside an order, one step per
 * combo group. The constructor turns each group of the combo specification into a step. A group
 * can become a product selector, a simple-item editor or a compound-item editor, and a summarize
 * step goes last. Routed events then move the user between steps, swap products and finally save.
 * UpdateInfo is driven by step changes and recomputes a preview of the order and the combo price.
 * Saving prices the combo synchronously, applies the diff to the order through
 * ComboOperationsController and closes the popup with the resulting order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.OrderProcessing;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.BaseOrderContexts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.CommonUi;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ComboGroup = Brarovo.CashServer.Services.Data.BraratroCard51.Contracts.ComboGroup;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace IxteMex.Controllers.Combo
{
    /// <summary>
    /// Owns one combo builder for the whole session; the step models edit item builders, and the
    /// combo builder's Price is rewritten after every pricing call.
    /// </summary>
    internal sealed class ComboEditController : PopupController, IComboEditController
    {
        /// <summary>
        /// One of three input kinds (create, create by prompt, edit existing); GetComboBuilder and
        /// GetInitGroupItems branch on it and throw for any other type.
        /// </summary>
        private readonly BaseComboInputParams inputParams;
        private readonly IComboEditModel model;
        /// <summary>
        /// Combo being edited; its Size and Amount are read when sizes and prices are worked out,
        /// and Save passes it to ApplyDiff.
        /// </summary>
        private readonly IOrderComboBuilder combo;
        private readonly IProductTreeFilter productFilter;
        private readonly IPopup popup;

        /// <summary>
        /// Maps a combo group id to the order item that group already held when the popup opened,
        /// so GetComboDiffs can pair each edited builder with the item it replaces; empty for
        /// brand-new combos.
        /// </summary>
        private readonly Dictionary<Guid, ICookingOrderItem> existingItemsByGroups = new Dictionary<Guid, ICookingOrderItem>();

        /// <summary>
        /// View state returned by the ViewManager for the step currently shown; it must be disposed
        /// before another step's view is created.
        /// </summary>
        private IDisposable currentStepState;
        private IDependencyPropertyWrapper selectedStepPropertyWrapper;

        #region initialization

        /// <summary>
        /// If InitComboGroups fails, the popup is closed and the constructor returns before any
        /// event handler is attached.
        /// </summary>
        public ComboEditController(BaseComboInputParams args, IProductTreeFilter productFilter, IPopup control)
            : base(control)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));
            if (productFilter == null)
                throw new ArgumentNullException(nameof(productFilter));

            this.productFilter = productFilter;
            inputParams = args;
            popup = control;
            combo = GetComboBuilder();
            // Registered through AddDisposable so the model is released together with the
            // controller.
            model = AddDisposable(ModelFactory.GetComboEdit(args));

            // False means a mandatory group has no available products or its only product has no
            // compatible size; an error has already been shown by then.
            if (!InitComboGroups())
            {
                ClosePopup();
                return;
            }

            // Runs before UpdateInfo so that steps auto-completed here are already counted in the
            // first price and summary preview.
            TryAutoCompleteAllSteps();
            UpdateInfo();

            // SelectedStep changes are observed from the model itself, so a step chosen through
            // the view also refreshes the preview and the view.
            selectedStepPropertyWrapper = DependencyPropertyWrapper.GetWrapperFor(ModelProperties.GetComboEdit().SelectedStep);
            selectedStepPropertyWrapper.AddValueChanged((DependencyObject)model, SelectedStepChanged);
            Events.ComboSave += Events_ComboSave;
            Events.ComboNextStep += Events_ComboNextStep;
            Events.ComboSkipAllSteps += Events_ComboSkipAllSteps;
            Events.ComboSkipStep += Events_ComboSkipStep;
            Events.ComboProductChange += Events_ComboProductChange;
            // The change and product hold events resolve the product differently: from the
            // selected edit step here, or from the event's own model for products shown in a
            // selector.
            Events.ComboProductChangeMouseHold += (s, _) =>
                Events_MouseProductHold(s, ((IBaseComboProductEditModel)model.SelectedGroup).ProductModel, TapAndHoldHelper.MouseHold, ShowAllergenGroupsPopup);
            Events.ComboProductChangeTouchHold += (s, e) =>
                Events_TouchProductHold(s, ((IBaseComboProductEditModel)model.SelectedGroup).ProductModel, e, TapAndHoldHelper.TouchHold, ShowAllergenGroupsPopup);
            Events.ComboProductSelected += Events_ComboProductSelected;
            Events.ComboProductMouseHold += (s, e) =>
                Events_MouseProductHold(s, e.Model.Product, TapAndHoldHelper.MouseHold, ShowAllergenGroupsPopup);
            Events.ComboProductTouchHold += (s, e) =>
                Events_TouchProductHold(s, e.Model.Product, e.OriginalEventArgs, TapAndHoldHelper.TouchHold, ShowAllergenGroupsPopup);
            // Selecting the first incomplete step raises SelectedStepChanged; the explicit
            // InitializeViewForCurrentStep covers the case where the selection did not change.
            GoToNextComboStep();
            InitializeViewForCurrentStep();

            // Step selection and view setup are repeated at Loaded priority, which the dispatcher
            // processes once layout and rendering have finished and before input is handled.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                GoToNextComboStep();
                InitializeViewForCurrentStep();
            }));
        }

        #endregion

        public IComboEditModel Model => model;

        #region event handlers

        /// <summary>
        /// Refreshes the summary text and price only when the summarize step is entered, then swaps
        /// in the view for the new step.
        /// </summary>
        private void SelectedStepChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (model.SelectedStep is IComboSummarizeStepModel)
                UpdateInfo();
            InitializeViewForCurrentStep();
        }

        /// <summary>
        /// Moves on only when the current edit step validates; a validation message keeps the user
        /// on the same step.
        /// </summary>
        private void Events_ComboNextStep(object sender, RoutedEventArgs routedEventArgs)
        {
            var baseComboProductEditModel = model.SelectedGroup as IBaseComboProductEditModel;
            if (baseComboProductEditModel == null)
                throw new InvalidOperationException("selectedGroup is null");

            // A null or empty string from ValidateGroup means the group is valid.
            var errorString = baseComboProductEditModel.ValidateGroup();
            if (!errorString.IsNullOrEmpty())
            {
                Controller.MessageBox.ShowError(errorString);
                return;
            }

            model.SelectedGroup.EditCompleted = true;
            GoToNextComboStep();
        }

        /// <summary>
        /// Completes every unfinished optional step in list order. It stops at the first one that
        /// fails validation, makes it the selected step and shows the error; steps already marked
        /// before that stay completed. Mandatory steps are not touched.
        /// </summary>
        private void Events_ComboSkipAllSteps(object sender, RoutedEventArgs e)
        {
            foreach (var stepToCheck in model.Steps.OfType<IBaseComboProductEditModel>()
                .Where(i => !i.EditCompleted && i.GroupSpecification.SkipStep)
                .ToList())
            {
                var errorString = stepToCheck.ValidateGroup();
                if (!errorString.IsNullOrEmpty())
                {
                    this.Model.SelectedStep = stepToCheck;
                    UpdateInfo();
                    InitializeViewForCurrentStep();
                    Controller.MessageBox.ShowError(errorString);
                    return;
                }
                stepToCheck.EditCompleted = true;
            }

            // Reached only when all optional steps validated. Without a summarize step the steps
            // stay completed but the selection does not change.
            var summaruStep = model.Steps.OfType<IComboSummarizeStepModel>().FirstOrDefault();
            if (summaruStep == null)
                return;

            this.Model.SelectedStep = summaruStep;
            UpdateInfo();
            InitializeViewForCurrentStep();
        }

        /// <summary>
        /// Unlike Next, no validation runs here; the step is simply marked completed.
        /// </summary>
        private void Events_ComboSkipStep(object sender, RoutedEventArgs e)
        {
            var selectedGroup = model.SelectedGroup;
            if (selectedGroup == null)
                throw new InvalidOperationException("selectedGroup is null");

            selectedGroup.EditCompleted = true;
            GoToNextComboStep();
        }

        /// <summary>
        /// Replaces the current edit step with a selector listing the group's candidates, passing
        /// the edit step as the previous item so it can be restored unchanged.
        /// </summary>
        private void Events_ComboProductChange(object sender, RoutedEventArgs e)
        {
            var itemModel = model.SelectedGroup as IBaseComboProductEditModel;
            if (itemModel == null)
                throw new InvalidOperationException("selectedGroup is null");

            var availableItems = GetCandidateProductsForComboGroup(itemModel.GroupSpecification);

            var selectorModel = model.GetProductSelectorGroup(itemModel.GroupSpecification, availableItems, itemModel,
                itemModel.Order);

            model.ReplaceGroup(itemModel, selectorModel);
        }

        /// <summary>
        /// Handles a pick in a selector step. Picking the same base product as the step held before
        /// restores that earlier step with its modifiers and size kept. Any other product gets a
        /// freshly built step.
        /// </summary>
        private void Events_ComboProductSelected(object sender, ModelEventArgs<IProductWithAdditionalCost> modelEventArgs)
        {
            var productSelectorModel = model.SelectedGroup as IComboProductSelectorModel;
            if (productSelectorModel == null)
                throw new InvalidOperationException("productSelectorModel is null");

            var product = modelEventArgs.Model.Product;
            var alreadyAddedItem = productSelectorModel.PreviousItem;

            // Restoring the earlier item keeps its edit state, so the wizard only advances
            // automatically when that item has nothing left to choose.
            if (alreadyAddedItem != null && alreadyAddedItem.Product.Equals(product.BaseProduct))
            {
                model.ReplaceGroup(productSelectorModel, alreadyAddedItem);
                NavigateToNextStepIfNeeded();
                return;
            }

            // Null means the product has no compatible size and the error has been shown; the
            // selector stays in place so another product can be picked.
            var selectorComboGroup = GetComboGroupForNewItem(productSelectorModel.GroupSpecification, product.BaseProduct, productSelectorModel.Order);
            if (selectorComboGroup == null)
                return;

            model.ReplaceGroup(productSelectorModel, selectorComboGroup);
            GoToNextComboStep();
        }

        /// <summary>
        /// Checks run in a fixed order: mandatory groups still in a selector, group validation,
        /// stop-list permission, then pricing. The first failing check shows an error and keeps the
        /// popup open.
        /// </summary>
        private void Events_ComboSave(object sender, RoutedEventArgs routedEventArgs)
        {
            ////// Проверяем, что в каждой обязательной группе что-то выбрали
            var unselectedItemsModel = model.Steps.OfType<IComboProductSelectorModel>().FirstOrDefault(i => !i.GroupSpecification.SkipStep);
            // Only selectors of mandatory groups block saving; an optional group left in its
            // selector adds nothing to the combo, because GetComboDiffs ignores selector steps.
            if (unselectedItemsModel != null)
            {
                var errorString = string.Format(OrderScreenLocalResources.ProductNotSelectedForComboGroupFormat, unselectedItemsModel.Name);
                Controller.MessageBox.ShowError(errorString);
                return;
            }

            // Every edit step is validated here, including ones not marked completed, even though
            // GetComboDiffs later uses only completed ones.
            foreach (var selectedComboGroup in model.Steps.OfType<IBaseComboProductEditModel>())
            {
                var errorString = selectedComboGroup.ValidateGroup();
                if (!errorString.IsNullOrEmpty())
                {
                    Controller.MessageBox.ShowError(errorString);
                    return;
                }
            }

            // With a strict stop list, a completed step whose product is stop-listed needs the
            // CAN_SELL_STOP_LIST permission; a null result from the permission check aborts the
            // save.
            if (Controller.Services.Config.StopListIsStrict && HasStopListedComboItems(model.Steps))
            {
                if (Controller.MessageBox.ShowCheckPermission(Permission.CAN_SELL_STOP_LIST) == null)
                    return;
            }

            // Diffs are taken once and used both for pricing and for ApplyDiff, so the combo is
            // priced on exactly the items written into the order.
            var comboGroupDiffs = GetComboDiffs();

            try
            {
                var comboGroups = comboGroupDiffs.Select(g => new ComboGroupPricingInfo(g.GroupIdAndName.GroupId, g.NewComboItem))
                    .ToArray();
                // Pricing blocks here, behind a progress bar, so combo.Price is final before
                // ApplyDiff copies the combo into the order. A service failure arrives as
                // BrarovoException and keeps the popup open.
                UpdateComboSumSync(comboGroups);
            }
            catch (BrarovoException e)
            {
                Controller.MessageBox.ShowError(e.Message);
                return;
            }

            // ApplyDiff returns a pair; its Second member is the order that now contains the
            // combo, and that order is what the popup returns.
            var newOrder = ComboOperationsController.ApplyDiff(combo, inputParams, comboGroupDiffs);

            Controller.Services.Orders.SyncRmsComboItemsPredefinedPrice(newOrder.Second);
            ClosePopup(newOrder);
        }

        /// <summary>
        /// Fires the action only when the pointer is held on the element for one second; the hold
        /// helper's task result says whether the hold lasted.
        /// </summary>
        private void Events_MouseProductHold(object sender, IProductModel product,
            Func<FrameworkElement, TimeSpan, Task<bool>> mouseHold, Action<IProductModel> action)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            if (mouseHold == null)
                throw new ArgumentNullException(nameof(mouseHold));

            // The continuation is given no scheduler, so the action it calls has to marshal any UI
            // work itself, as ShowAllergenGroupsPopup does.
            mouseHold((FrameworkElement)sender, TimeSpan.FromSeconds(1)).ContinueWith(t =>
            {
                if (t.Result)
                    action(product);
            });
        }

        /// <summary>
        /// Touch counterpart of the mouse hold; the original routed event arguments are forwarded
        /// to the touch helper together with the same one-second threshold.
        /// </summary>
        private void Events_TouchProductHold(object sender, IProductModel product,
            RoutedEventArgs originalEventArgs,
            Func<FrameworkElement, TimeSpan, RoutedEventArgs, Task<bool>> touchHold,
            Action<IProductModel> action)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (originalEventArgs == null)
                throw new ArgumentNullException(nameof(originalEventArgs));

            if (touchHold == null)
                throw new ArgumentNullException(nameof(touchHold));

            touchHold((FrameworkElement)sender, TimeSpan.FromSeconds(1), originalEventArgs).ContinueWith(t =>
            {
                if (t.Result)
                    action(product);
            });
        }

        /// <summary>
        /// Entry point for tap-and-hold; it can be called from a task continuation, so the popup is
        /// opened through UiDispatcher.
        /// </summary>
        private void ShowAllergenGroupsPopup(IProductModel product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            UiDispatcher.Execute(() =>
            {
                Controller.ViewManager.ShowFullProductInfoPopup(product.BaseProduct);
            });
        }

        #endregion

        #region other

        /// <summary>
        /// Every step change disposes the old view first. Selector and summarize steps get no
        /// ViewManager view here, so currentStepState stays null while they are selected.
        /// </summary>
        private void InitializeViewForCurrentStep()
        {
            DisposeCurrentStepState();
            if (model.SelectedStep is IComboSimpleProductEditModel)
            {
                currentStepState = Controller.ViewManager.ShowComboSimpleProductEditStep((IComboSimpleProductEditModel)model.SelectedStep);
            }
            else
            if (model.SelectedStep is IComboCompoundProductEditModel)
            {
                // A compound step that already has a builder edits that builder (left case).
                // Otherwise create parameters for a new compound item are passed (right case),
                // using the combo amount, the order's section and guest, and the price-list
                // document picked for the product.
                var compoundStepModel = (IComboCompoundProductEditModel)model.SelectedStep;
                var order = inputParams.Order;
                var compoundItem = compoundStepModel.ProductBuilder != null
                    ? Either<ICompoundOrderItem, CompoundItemCreateParams>.CreateLeft(compoundStepModel.ProductBuilder)
                    : Either<ICompoundOrderItem, CompoundItemCreateParams>.CreateRight(new CompoundItemCreateParams(compoundStepModel.Product,
                        combo.Amount,
                        order.RestaurantSection,
                        compoundStepModel.Product.ModifierSchema,
                        inputParams.SelectedPriceListDocumentBySchedule,
                        inputParams.UseBasePriceListDocument,
                        Controller.Services.PriceList.GetSelectedForOrderPriceListDocumentId(compoundStepModel.Product, null, inputParams.SelectedPriceListDocumentBySchedule, inputParams.UseBasePriceListDocument),
                        inputParams.GuestId));
                currentStepState = Controller.ViewManager.ShowComboCompoundProductEditStep(compoundStepModel, compoundItem, productFilter, order, popup);
            }
        }

        /// <summary>
        /// Pre-completes mandatory simple steps that offer nothing to change, but only when no
        /// mandatory group is still waiting in a product selector; otherwise every step is left for
        /// the user.
        /// </summary>
        private void TryAutoCompleteAllSteps()
        {
            var mandatoryGroups = model.Steps.OfType<IComboGroupModel>()
                .Where(g => !g.GroupSpecification.SkipStep)
                .ToList();
            if (mandatoryGroups.Any(g => g is IComboProductSelectorModel))
                return;

            // Optional steps are never auto-completed here, so they still appear as open steps.
            foreach (var simpleStep in mandatoryGroups.OfType<IComboSimpleProductEditModel>())
            {
                if (simpleStep.IsNoOptionsForChange())
                    simpleStep.EditCompleted = true;
            }
        }

        /// <summary>
        /// Used after a previous item is restored from a selector: the wizard advances only if that
        /// simple item has no options, otherwise the user stays on it to edit.
        /// </summary>
        private void NavigateToNextStepIfNeeded()
        {
            if (model.SelectedGroup == null)
                throw new InvalidOperationException();

            if (model.SelectedGroup is IComboSimpleProductEditModel simpleStep && simpleStep.IsNoOptionsForChange())
            {
                model.SelectedGroup.EditCompleted = true;
                GoToNextComboStep();
            }
        }

        /// <summary>
        /// Searches from the selected step itself onward for the first incomplete group and wraps
        /// to the start if none remains. When every group is completed it falls back to the last
        /// step in the list.
        /// </summary>
        private void GoToNextComboStep()
        {
            // Example: steps A (done), B (selected, done), C (open) selects C; with A open and B,
            // C done it wraps to A. If the selected step is not a group, such as the summary,
            // SkipWhile skips everything and the wrap applies.
            IComboBuilderStepModel nextStep = Model.Steps.OfType<IComboGroupModel>()
                .SkipWhile(g => !ReferenceEquals(g, Model.SelectedStep))
                .FirstOrDefault(g => !g.EditCompleted);
            if (nextStep == null)
            {
                nextStep = Model.Steps.OfType<IComboGroupModel>().FirstOrDefault(g => !g.EditCompleted)
                    ?? Model.Steps.Last();
            }

            Model.SelectedStep = nextStep;
        }

        #endregion

        #region price quieries

        /// <summary>
        /// Rebuilds the summary preview by applying the current diffs to the order, then starts a
        /// price refresh that does not block.
        /// </summary>
        private void UpdateInfo()
        {
            // Only completed edit steps are included, so the preview shows what saving would write
            // at this moment.
            var comboGroupDiffs = GetComboDiffs();
            var orderWithNewCombo = ComboOperationsController.ApplyDiff(combo, inputParams, comboGroupDiffs).Second;

            // The combo id is used to keep only root items that belong to this combo, leaving the
            // order's other items out of the summary.
            var rootItems = orderWithNewCombo.Items.Where(i =>
            {
                var combo = i.TryGetCombo(orderWithNewCombo);
                return combo != null && combo.Id == this.combo.Id;
            });

            // Prices in the text come from the price-list service evaluated on the preview order,
            // not from the combo sum.
            string comboStringView = rootItems.GetHierarchicalStringView(Controller.Services.PriceList.CalculateOrGetFixedPriceInfos(orderWithNewCombo));

            // Single requires exactly one summarize step; InitComboGroups creates it once after
            // adding all groups.
            model.Steps.OfType<IComboSummarizeStepModel>().Single().ProductListHierarchicalStringView = comboStringView;

            var comboGroups = comboGroupDiffs.Select(g =>
                    new ComboGroupPricingInfo(g.GroupIdAndName.GroupId, g.NewComboItem))
                .ToArray();
            UpdateComboSumAsync(comboGroups);
        }

        /// <summary>
        /// One diff per completed edit step: group id and name, the step's item builder, and the
        /// item the group held before (null for a new group). A completed step with no builder
        /// throws.
        /// </summary>
        private List<ComboGroupDiff> GetComboDiffs()
        {
            return model.Steps
                .OfType<IBaseComboProductEditModel>()
                .Where(g => g.EditCompleted)
                .Select(g =>
                {
                    ICookingOrderItemBuilder item = null;
                    if (g is IComboSimpleProductEditModel simple)
                        item = simple.ProductBuilder;
                    if (g is IComboCompoundProductEditModel compound)
                        item = compound.ProductBuilder;
                    if (item == null)
                        throw new InvalidOperationException($"Unsupported type {g.GetType()}");

                    // TryGetValue leaves existItem null for groups that had no item when the popup
                    // opened.
                    existingItemsByGroups.TryGetValue(g.Id, out var existItem);
                    return new ComboGroupDiff(new ComboGroupIdAndName(g.Id, g.Name), item, existItem);
                })
                .ToList();
        }

        /// <summary>
        /// Internal and static so it depends only on the steps passed in; incomplete steps and
        /// steps with no product model never count as stop-listed.
        /// </summary>
        internal static bool HasStopListedComboItems(IEnumerable<IComboBuilderStepModel> steps)
        {
            return steps.OfType<IBaseComboProductEditModel>()
                .Any(step => step.EditCompleted &&
                             (step is IComboSimpleProductEditModel simple && simple.ProductModel?.IsInStopList == true ||
                              step is IComboCompoundProductEditModel compound && compound.ProductModel?.IsInStopList == true));
        }

        /// <summary>
        /// RMS combos are priced locally from the price list; all other combos are priced by the
        /// BraratroCard51 service.
        /// </summary>
        private bool IsRmsCombo => inputParams.ComboSpecification.IsRmsCombo;

        /// <summary>
        /// Sums per-group prices: the combo item price for product, size, group and combo size
        /// times the item amount. Example: groups priced 150 × 2 and 90 × 1 give 390. A missing
        /// combo price falls back to the product's base price and logs a warning.
        /// </summary>
        private decimal CalculateRmsComboPrice(ICollection<ComboGroupPricingInfo> comboGroups)
        {
            // The applied price category wins; the order's default is used when none is applied.
            var priceCategory = inputParams.Order.AppliedPriceCategory?.PriceCategory ?? inputParams.Order.DefaultPriceCategory;
            return comboGroups.Sum(g =>
            {
                IProduct product;
                IProductSize size;
                decimal amount;

                // Compound items are priced by their primary component's dish and amount, with the
                // compound's size.
                if (g.OrderItem is IProductOrderItem productItem)
                {
                    product = productItem.Dish;
                    size = productItem.ProductSize;
                    amount = productItem.Amount;
                }
                else if (g.OrderItem is ICompoundOrderItem compoundItem)
                {
                    product = compoundItem.PrimaryComponent.Dish;
                    size = compoundItem.ProductSize;
                    amount = compoundItem.PrimaryComponent.Amount;
                }
                else
                    throw new InvalidOperationException($"Unexpected order item type {g.OrderItem.GetType()} in combo group {g.GroupId}");

                // The combo size id is part of the key, so the same product can have a different
                // price in each combo size.
                var key = new PriceListItemKey(product, size, g.GroupId, combo.Size?.Id);
                var priceInfo = Controller.Services.PriceList.GetComboItemPrice(key, priceCategory);

                if (priceInfo != null)
                    return priceInfo.Value * amount;

                Log.Warn($"Combo price not found for combo group {g.GroupId} in '{combo.Name}'{(combo.Size != null ? " with size '" + combo.Size.Name + "'" : "")} and item '{product.Name}'{(size != null ? " with size '" + size.Name + "'" : "")}. Base price is used.");

                return Controller.Services.PriceList.GetPrice(product, size) * amount;
            });
        }

        /// <summary>
        /// Refreshes the displayed sum without blocking the UI.
        /// </summary>
        private void UpdateComboSumAsync(ICollection<ComboGroupPricingInfo> comboGroups)
        {
            if (comboGroups == null)
                throw new ArgumentNullException(nameof(comboGroups));
            if (IsRmsCombo)
            {
                var price = CalculateRmsComboPrice(comboGroups);

                model.Sum = price;
                // For RMS combos the sum covers all units, so Price is per unit: a sum of 600 with
                // combo amount 2 gives Price 300.
                combo.Price = price / combo.Amount;
                return;
            }

            // The service result is applied through UiDispatcher.TaskScheduler, because model and
            // combo are touched from the UI thread; a null result leaves the previous sum and
            // price unchanged.
            Controller.Services.BraratroCard51
                .CheckAndGetComboPrice(model.SourceActionId, comboGroups, inputParams.Order, true, combo.Size?.Name)
                .ContinueWith(t =>
                {
                    if (t.Result == null)
                        return;
                    model.Sum = t.Result.Price;
                    combo.Price = t.Result.Price;
                }, UiDispatcher.TaskScheduler);
        }

        /// <summary>
        /// Same pricing as the async version, except the service call blocks behind a progress bar
        /// and is used only when saving.
        /// </summary>
        private void UpdateComboSumSync(ICollection<ComboGroupPricingInfo> comboGroups)
        {
            if (comboGroups == null)
                throw new ArgumentNullException(nameof(comboGroups));
            if (IsRmsCombo)
            {
                var price = CalculateRmsComboPrice(comboGroups);

                model.Sum = price;
                combo.Price = price / combo.Amount;
                return;
            }

            var task = Controller.Services.BraratroCard51
                .CheckAndGetComboPrice(model.SourceActionId, comboGroups, inputParams.Order, false, combo.Size?.Name);

            // A null result leaves model.Sum and combo.Price as they were before saving.
            var calculateComboPriceInfo =
                Controller.ViewManager.ExecuteWithProgressBar(task, BrarovoCard5LocalResources.GetComboPriceInProgress);

            if (calculateComboPriceInfo != null)
            {
                model.Sum = calculateComboPriceInfo.Price;
                combo.Price = calculateComboPriceInfo.Price;
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Clears the field after disposing, so a repeated call, such as a step change followed by
        /// DisposeCore, disposes each view state only once.
        /// </summary>
        private void DisposeCurrentStepState()
        {
            if (currentStepState != null)
            {
                currentStepState.Dispose();
                currentStepState = null;
            }
        }

        /// <summary>
        /// Releases the current step view and detaches the SelectedStep listener added in the
        /// constructor.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();

            DisposeCurrentStepState();

            if (selectedStepPropertyWrapper != null)
                selectedStepPropertyWrapper.RemoveValueChanged((DependencyObject)Model, SelectedStepChanged);
            selectedStepPropertyWrapper = null;
        }

        #endregion

        /// <summary>
        /// Returns false if product list is empty.
        /// </summary>
        private bool InitComboGroups()
        {
            // Every group specification gets the combo size first, because
            // GetCandidateProductsForComboGroup reads comboGroup.ComboSize when filtering by price
            // list.
            foreach (var item in inputParams.ComboSpecification.Groups)
            {
                item.ComboSize = combo.Size;
            }

            // Display order of the steps. It grows only when a step is added, so an optional group
            // skipped for having no products leaves no gap.
            int orderInList = 1;
            var initGroupItems = GetInitGroupItems();
            // Only groups that already held an item are recorded; they are later paired with
            // edited builders in GetComboDiffs.
            existingItemsByGroups.Set(initGroupItems.Where(g => g.ExistingItem != null).Select(g => new KeyValuePair<Guid, ICookingOrderItem>(g.GroupIdAndName.GroupId, g.ExistingItem)));

            foreach (var comboGroup in inputParams.ComboSpecification.Groups)
            {
                // Candidates are checked even for groups that already hold an item, so a mandatory
                // group whose products are all unavailable stops initialization.
                var availableProducts = GetCandidateProductsForComboGroup(comboGroup);
                if (availableProducts.Count == 0)
                {
                    // An optional group without products is silently left out of the wizard.
                    if (comboGroup.SkipStep)
                        continue;
                    Controller.MessageBox.ShowError(
                        string.Format(OrderScreenLocalResources.NoAvailableProductsForComboGroupFormat,
                            comboGroup.Name));
                    return false;
                }  

                // SingleOrDefault throws if two initial diffs share a group id.
                var existGroup = initGroupItems.SingleOrDefault(i => i.GroupIdAndName.GroupId == comboGroup.Id);
                if (existGroup == null)
                {
                    // Group without a prior item: a mandatory group with exactly one candidate
                    // gets that product directly, while any other case gets a selector.
                    if (availableProducts.Count == 1)
                    {
                        // An optional group with one candidate still gets a selector, so the
                        // product is added only if the user picks it.
                        if (comboGroup.SkipStep)
                        {
                            var product = model.GetProductSelectorGroup(comboGroup, availableProducts, null, orderInList++);
                            model.AddGroup(product);
                            continue;
                        }

                        var singleProduct = availableProducts.Single();
                        // Null means the only product has no compatible size; initialization fails
                        // and the constructor closes the popup.
                        var comboGroupModel = GetComboGroupForNewItem(comboGroup, singleProduct.BaseProduct, orderInList++);
                        if (comboGroupModel == null)
                            return false;

                        model.AddGroup(comboGroupModel);

                    }
                    else
                    {
                        var product = model.GetProductSelectorGroup(comboGroup, availableProducts, null, orderInList++);
                        model.AddGroup(product);
                    }

                    continue;
                }

                // A group that already had an item starts in its editor, using the builder from
                // the initial diff.
                var group = GetComboGroupForExistingItem(comboGroup, existGroup.NewComboItem, orderInList++);
                model.AddGroup(group);
            }

            // Created after all group steps, and UpdateInfo expects exactly one.
            model.CreateSummarizeStep();
            return true;
        }

        /// <summary>
        /// Gives the groups' starting items by input kind: none for a plain create, the order items
        /// matched to groups for a create by prompt, and the combo's current items for an edit.
        /// </summary>
        private List<ComboGroupDiff> GetInitGroupItems()
        {
            var createParams = inputParams as CreateComboItemParams;
            if (createParams != null)
                return new List<ComboGroupDiff>();

            var byPromptCreateParams = inputParams as CreateComboByPromptParams;
            if (byPromptCreateParams != null)
            {
                return ComboOperationsController.GetExistingOrderItemsByGroups(byPromptCreateParams);
            }

            var editParams = inputParams as EditExistingComboParams;
            if (editParams != null)
            {
                return GetExistingComboItemsByGroups(editParams);
            }

            throw new InvalidOperationException($"Unknown inputParams type: {inputParams.GetType()}");
        }

        /// <summary>
        /// Joins the combo's group-to-item-id map with the order's cooking items by id; a group
        /// whose item is not in the order drops out. Each diff gets a new builder of the item as
        /// the edited side and the item itself as the existing side.
        /// </summary>
        private static List<ComboGroupDiff> GetExistingComboItemsByGroups(EditExistingComboParams editExistingComboParams)
        {
            return editExistingComboParams.Combo.OrderRootItemsByGroups
                  .Join(editExistingComboParams.Order.Items.OfType<ICookingOrderItem>(), p => p.Value, item => item.Id, (pair, item) => new KeyValuePair<ComboGroupIdAndName, ICookingOrderItem>(pair.Key, item))
                  .Select(pair => new ComboGroupDiff(new ComboGroupIdAndName(pair.Key.GroupId, pair.Key.GroupName), (ICookingOrderItemBuilder)Controller.Services.DataFactory.CreateBuilder(pair.Value), pair.Value))
                  .ToList();
        }

        private List<IProductModel> GetCandidateProductsForComboGroup(ComboGroup comboGroup)
        {
            // Availability is judged at the order's pricing time when set, otherwise at the
            // current time.
            var pricingDate = inputParams.Order.PricingTime ?? DateTime.Now;
            var priceCategory = inputParams.Order.AppliedPriceCategory?.PriceCategory ?? inputParams.Order.DefaultPriceCategory;
            // Position 0 sorts last: positions 3, 0, 1 come out as 1, 3, 0. Entries are then
            // mapped to product models and filtered by the RMS rules or the product filter, and
            // Distinct collapses repeated models.
            return ComboPriceListFilter.GetAvailableProducts(comboGroup, priceCategory, pricingDate, Controller.Services.PriceList, comboGroup.ComboSize, inputParams.ComboSpecification.IsRmsCombo)
                .OrderBy(product => product.Position == 0 ? int.MaxValue : product.Position)
                .Select(p => Controller.ModelFactory.AllProducts.GetProduct(p.Product.Id))
                .Where(p => inputParams.ComboSpecification.IsRmsCombo ? IsProductAvailableForRmsCombo(p) : productFilter.Check(p))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// RMS products pass if not deleted, visible for the department, neither RATE nor OUTER,
        /// and bound to a cooking place type. Stop-list rules apply on top of that.
        /// </summary>
        private static bool IsProductAvailableForRmsCombo(IProductModel product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            if (product.Deleted)
                return false;

            var baseProduct = product.BaseProduct;
            if (!baseProduct.IsVisibleForCurrentDepartment())
                return false;

            if (baseProduct.Type == ProductType.RATE || baseProduct.Type == ProductType.OUTER)
                return false;

            if (baseProduct.CookingPlaceType == null)
                return false;

            // The stop-list check applies only when a user is logged in, lacks CAN_SELL_STOP_LIST
            // and the front group hides out-of-stock items.
            var user = Controller.Services.CurrentUser.ActiveSession?.User;
            if (user != null
                && !user.Allowed(Permission.CAN_SELL_STOP_LIST)
                && Controller.Services.FrontEntities.GetSingleton<IFrontGroupSettings>().HideOutOfStockItemsFromPos)
            {
                if (ServiceFactory.Instance.StopList.IsInStopList(baseProduct))
                {
                    // A stop-listed product without a scale is excluded outright; a scaled one is
                    // excluded only if each available size is stop-listed for an amount of 1.
                    var productScaleWithDisabledSizes = baseProduct.Scale ?? baseProduct.ModifierSchema?.Scale;
                    if (productScaleWithDisabledSizes == null)
                        return false;

                    // Все доступные размеры блюда в стоп-листе
                    if (productScaleWithDisabledSizes.GetAvailableSizes(baseProduct.DisabledSizes)
                        .ToList()
                        .All(size => ServiceFactory.Instance.StopList.IsInStopList(baseProduct, size, 1)))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds an edit step for a product that has no item yet: a simple step for products
        /// without a modifier schema, otherwise a compound step. Returns null after showing an
        /// error when a scaled product has no usable size.
        /// </summary>
        private IComboGroupModel GetComboGroupForNewItem(ComboGroup groupSpecification, IProduct product, int orderInList)
        {
            if (groupSpecification == null)
                throw new ArgumentNullException(nameof(groupSpecification));
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // Group restrictions drive both the allowed sizes and the forbidden modifiers of the
            // new step.
            var restrictions = new ComboGroupResrictions(groupSpecification);

            if (product.ModifierSchema == null)
            {
                var builder = CreateBuilderForNewSimpleItem(inputParams, product, combo);

                IReadOnlyList<IProductSize> availableSizes;
                // RMS combos take the scale's enabled sizes and narrow them through the combo
                // price-list filter; a product without a scale gets an empty size list.
                if (inputParams.ComboSpecification.IsRmsCombo)
                {
                    var scale = builder.ProductSize != null
                        ? builder.ProductSize.Scale
                        : builder.Dish.Scale;
                    if (scale == null)
                    {
                        availableSizes = Array.Empty<IProductSize>();
                    }
                    else
                    {
                        availableSizes = ComboPriceListFilter.GetAvailableProductSizesForComboGroup(
                            scale.GetAvailableSizes(builder.Dish.DisabledSizes).ToList(),
                            builder.Dish,
                            restrictions,
                            combo.Size,
                            true,
                            inputParams.Order,
                            Controller.Services.PriceList);
                    }
                }
                else
                {
                    availableSizes = Controller.Services.Combo.GetAvailableSizes(builder, restrictions, inputParams.Order, inputParams.ComboSpecification.IsRmsCombo, combo.Size);
                }

                // An empty size list blocks only scaled products; an unscaled product is added
                // with no size.
                var productScale = builder.ProductSize != null
                    ? builder.ProductSize.Scale
                    : builder.Dish.Scale;
                if (productScale != null)
                {
                    if (!availableSizes.Any())
                    {
                        string message = string.Format(OrderScreenLocalResources.CannotAddScaledProductWithoutCompatibleSizesMessageFormat, builder.GetName(), productScale.Name);
                        Controller.MessageBox.ShowError(message);
                        return null;
                    }

                    // The scale's default size is used only when allowed in this group; otherwise
                    // the size is cleared and left for the user to choose.
                    builder.ProductSize = availableSizes.Contains(productScale.DefaultSize) ? productScale.DefaultSize : null;
                }

                // Default modifiers are filled in before forbidden modifiers are computed, because
                // those depend on the size chosen just above.
                SetDefaultModifiersAmount(builder);
                
                var forbiddenModifiers = restrictions.GetForbiddenModifiersForComboGroup(builder.Dish, builder.ProductSize).ToList();

                return model.GetComboGroupForSimpleItem(builder, availableSizes, forbiddenModifiers, groupSpecification, orderInList, false, inputParams.ComboSpecification.IsRmsCombo);
            }

            // Compound products are checked only for having any enabled size on their modifier
            // scale; group size restrictions are not applied at this point.
            var modifierScale = product.ModifierSchema.Scale;
            if (modifierScale != null && !modifierScale.GetAvailableSizes(product.DisabledSizes).Any())
            {
                Controller.MessageBox.ShowError(
                    string.Format(OrderScreenLocalResources.CannotAddScaledProductWithoutCompatibleSizesMessageFormat, product.Name, modifierScale.Name));
                return null;
            }

            return model.GetComboGroupForCompoundItem(null, product, groupSpecification, orderInList);
        }

        /// <summary>
        /// Builds an edit step around an item the group already held. Simple builders get sizes and
        /// forbidden modifiers from the group restrictions; compound builders are wrapped as they
        /// are; any other type throws.
        /// </summary>
        private IComboGroupModel GetComboGroupForExistingItem(ComboGroup groupSpecification, ICookingOrderItem item, int orderInList)
        {
            if (groupSpecification == null)
                throw new ArgumentNullException(nameof(groupSpecification));
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            var restrictions = new ComboGroupResrictions(groupSpecification);

            if (item is IProductOrderItemBuilder productItem)
            {
                var availableSizes = Controller.Services.Combo.GetAvailableSizes(productItem, restrictions, inputParams.Order, inputParams.ComboSpecification.IsRmsCombo, combo.Size, inputParams.ComboSpecification.IsRmsCombo ? Controller.Services.PriceList : null);
                var forbiddenModifiers = restrictions.GetForbiddenModifiersForComboGroup(productItem.Dish, productItem.ProductSize).ToList();

                // The step is created as already completed; the check below reopens it when the
                // item's current size is no longer offered. Example: the item is size L but only S
                // and M are allowed, so the user must revisit the step.
                var model = this.model.GetComboGroupForSimpleItem(productItem, availableSizes, forbiddenModifiers, groupSpecification, orderInList, true, inputParams.ComboSpecification.IsRmsCombo);

                // Если есть доступные, но выбранный дальше никуда не ведёт,
                // то форсим пользователя ткнуть в SelectAvailableProducts
                if (productItem.ProductSize != null && availableSizes.All(s => s.Id != productItem.ProductSize.Id))
                    model.EditCompleted = false;

                return model;
            }

            if (item is ICompoundOrderItemBuilder)
                return this.model.GetComboGroupForCompoundItem((ICompoundOrderItemBuilder)item, null, groupSpecification, orderInList);

            throw new InvalidOperationException($"Unsupported type for combo group ({item.GetType()}).");
        }

        /// <summary>
        /// New combos start with amount 1 and price 0, and the price is filled in later by the
        /// pricing methods. Editing wraps the existing combo in a builder.
        /// </summary>
        private IOrderComboBuilder GetComboBuilder()
        {
            var comboSpecification = inputParams.ComboSpecification;
            switch (inputParams)
            {
                case CreateComboItemParams _:
                case CreateComboByPromptParams _:
                    IProductSize defaultSize = null;
                    // An RMS combo with exactly one size takes that size; with several it takes
                    // the size passed in the input parameters, and a non-RMS combo gets no size.
                    if (comboSpecification.IsRmsCombo && comboSpecification.Sizes != null)
                    {
                        defaultSize = comboSpecification.Sizes.Count == 1
                            ? comboSpecification.Sizes.First()
                            : inputParams.ComboSize;
                    }
                    return Controller.Services.Orders.GetNewCombo(comboSpecification.SourceActionId, inputParams.ProgramId, comboSpecification.Name, amount: 1, price: 0, guestId: inputParams.GuestId, size: defaultSize, isRmsCombo: comboSpecification.IsRmsCombo);
                case EditExistingComboParams editExistingComboParams:
                    return Controller.Services.DataFactory.CreateBuilder(editExistingComboParams.Combo);
                default:
                    throw new InvalidOperationException($"Unknown inputParams type: {inputParams.GetType()}");
            }
        }

        /// <summary>
        /// Each new simple item gets a fresh id, the order's section and price category, and the
        /// combo's amount and guest, so it scales with the combo.
        /// </summary>
        private static IProductOrderItemBuilder CreateBuilderForNewSimpleItem(BaseComboInputParams args, IProduct product, IOrderComboBuilder combo)
        {
            var builder = Controller.Services.Orders.GetNewProductOrderItem(Guid.NewGuid(), product,
                args.Order.RestaurantSection, args.Order.GetPriceCategory(),
                args.SelectedPriceListDocumentBySchedule, args.UseBasePriceListDocument, null);
            builder.Amount = combo.Amount;
            builder.GuestId = args.GuestId;
            return builder;
        }

        /// <summary>
        /// Модификаторы по умолчанию выставляются только если такого модификатора ещё нет.
        /// </summary>
        private void SetDefaultModifiersAmount(IProductOrderItemBuilder item)
        {
            // The fixed modifiers come from two sources: simple bindings (right case) and the
            // child bindings of group modifiers (left case). Both are gathered into one list.
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            var fixedModifiers = new List<Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>>();
            item.FixedSimpleModifiers.ForEach(s => fixedModifiers.Add(Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>.CreateRight(s)));
            item.FixedGroupModifiers.SelectMany(g => g.ChildBindings).ForEach(c => fixedModifiers.Add(Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>.CreateLeft(c)));

            // Only bindings with a positive default amount produce an entry; bindings with zero
            // default add nothing.
            fixedModifiers.Select(x => new { Either = x, DefaultAmount = x.Case(child => child.DefaultAmount, simple => simple.DefaultAmount) })
                .Where(x => x.DefaultAmount > 0)
                .Select(x => Controller.Services.Combo.CreateModifierEntryForComboItem(x.Either, item, x.DefaultAmount))
                .ForEach(m =>
                {
                    // Dishes are compared with Equals against entries already on the item, so a
                    // modifier set earlier keeps its amount.
                    if (item.ChoiceBindingEntries.FirstOrDefault(c => c.Dish.Equals(m.Dish)) != null)
                        return;

                    item.ChoiceBindingEntries.Add(m);
                });
        }
    }
}
