/*
 * Lets the user edit one compound order item, which may be split into a primary and a secondary
 * half, by changing a single builder that every event handler works on. The constructor makes the
 * builder either from an existing item or from creation parameters, creates the edit model with a
 * product filter that also applies combo-group restrictions, and subscribes to the UI events. Each
 * handler changes the builder's components or modifier lists, then calls CheckSizesAndUpdateModel
 * to recompute the allowed sizes and push the builder into the model, and usually refreshes the
 * allergen flags afterwards. Modifiers live either in the builder's common list (a null owner) or
 * in one component's list. Their amounts are scaled by the owner's amount unless they are
 * independent of it. Saving validates the built item and closes the popup with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.DataModel;
using IxteMex.Common.Helpers;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MenuCategories;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Data;


namespace IxteMex.Controllers
{
    /// <summary>
    /// Model is created once in the constructor and afterwards only refreshed in place through
    /// Model.Update, so the component model references that GetComponentBuilder compares stay valid
    /// across edits.
    /// </summary>
    [UsedImplicitly]
    internal sealed class CompoundOrderItemEditController : PopupController, ICompoundOrderItemEditController
    {
        /// <summary>
        /// Holds the state being edited: handlers change only this, and the model shown in the
        /// popup is rebuilt from it after each change.
        /// </summary>
        private readonly ICompoundOrderItemBuilder builder;

        /// <summary>
        /// A null value means no combo-group restriction: the product filter and the size
        /// calculation both skip the check when it is null.
        /// </summary>
        [NotNull]
        private readonly ComboGroupResrictions comboGroupResrictions;

        /// <summary>
        /// Supplies the price category and pricing time for new items, and the restaurant section
        /// used for menu inclusion and cooking places.
        /// </summary>
        [NotNull]
        private readonly IBaseOrder order;

        /// <summary>
        /// args holds either an existing item on the left or parameters for a new item on the
        /// right, and which case it holds decides whether default modifiers get filled in.
        /// </summary>
        public CompoundOrderItemEditController([NotNull] Either<ICompoundOrderItem, CompoundItemCreateParams> args, [NotNull] IProductTreeFilter productFilter, [NotNull] IBaseOrder order, [NotNull] IPopup control, ComboGroupResrictions comboGroupResrictions) : base(control)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));
            if (productFilter == null)
                throw new ArgumentNullException(nameof(productFilter));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            this.comboGroupResrictions = comboGroupResrictions;
            this.order = order;

            // An existing item is wrapped in a builder by the data factory, while a new item is
            // built from its parameters using the order's price category and pricing time.
            builder = args.Case(
                orderItem => Services.DataFactory.CreateBuilder(orderItem),
                createParams => CreateBuilder(createParams, order.GetPriceCategory(), order.PricingTime));

            // Nodes that are not products, such as grouping nodes, pass through the product filter
            // alone; products must also be allowed for the combo group when restrictions are
            // given.
            Func<IProductTreeNodeModel, bool> productTreeNodeFilter = product =>
            {
                if (!(product is IProductModel productModel))
                    return productFilter.Check(product);

                return productFilter.Check(productModel) && (comboGroupResrictions == null || comboGroupResrictions.IsValidProductForComboGroup(productModel.BaseProduct));
            };

            // The model has to exist before the size check and allergen update, because both read
            // Model.ProductScale, the component models and the scale sizes.
            Model = ModelFactory.GetCompoundOrderItemEdit(builder, productTreeNodeFilter, order, comboGroupResrictions);
            CheckSizesAndUpdateModel();
            UpdateHasAllergenGroups();

            // Every edit arrives through these event subscriptions, and each handler ends by
            // refreshing the model from the builder.
            Events.CompoundItemSave += OnCompoundItemSave;
            Events.CompoundItemSplit += OnCompoundItemSplit;
            Events.CompoundItemMerge += OnCompoundItemMerge;

            Events.CompoundItemChangeSize += OnCompoundItemChangeSize;
            Events.CompoundItemReplacePrimaryProduct += OnCompoundItemReplacePrimaryProduct;
            Events.CompoundItemReplaceSecondaryProduct += OnCompoundItemReplaceSecondaryProduct;

            Events.CompoundItemModifierClick += OnCompoundItemModifierClick;
            Events.CompoundItemModifierRemoveOne += OnCompoundItemModifierRemoveOne;
            Events.CompoundItemResetModifiers += OnCompoundItemResetModifiers;
            Events.CompoundItemSingularModifierClick += OnCompoundItemSingularModifierClick;
            Events.CompoundItemMouseHold += OnCompoundItemMouseHold;
            Events.CompoundItemTouchHold += OnCompoundItemTouchHold;
            Events.CompoundItemComponentMouseHold += OnCompoundItemComponentMouseHold;
            Events.CompoundItemComponentTouchHold += OnCompoundItemComponentTouchHold;

            // Only new items get default modifiers; an existing item keeps the modifiers it was
            // saved with. The model is refreshed a second time because the reset changes the
            // modifier lists it shows.
            if (args.Case(_ => false, _ => true))
            {
                // A null component writes to the common modifier list but takes binding additions
                // from the primary component (see ResetModifiers).
                ResetModifiers(null, builder.FixedCommonGroupModifiers, builder.FixedCommonSimpleModifiers);
                ResetModifiers(Model.PrimaryComponent, builder.FixedSplittableGroupModifiers, builder.FixedSplittableSimpleModifiers);
                CheckSizesAndUpdateModel();
                UpdateHasAllergenGroups();
            }
        }

        /// <summary>
        /// Waits for a one-second hold on the element. The continuation can run off the UI thread,
        /// so the popup is opened through UiDispatcher and only when the hold completed (a true
        /// result).
        /// </summary>
        private void OnCompoundItemMouseHold(object sender, ModelEventArgs<ICompoundItemModifierModel> e)
        {
            TapAndHoldHelper.MouseHold((FrameworkElement)sender, TimeSpan.FromSeconds(1))
                .ContinueWith(t =>
                {
                    if (t.Result)
                    {
                        UiDispatcher.Execute(() =>
                        {
                            ViewManager.ShowFullProductInfoPopup(e.Model.Product.BaseProduct);
                        });
                    }
                });
        }

        private void OnCompoundItemTouchHold(object sender, ModelEventArgs<ICompoundItemModifierModel> e)
        {
            TapAndHoldHelper.TouchHold((FrameworkElement)sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs)
                .ContinueWith(t =>
                {
                    if (t.Result)
                    {
                        UiDispatcher.Execute(() =>
                        {
                            ViewManager.ShowFullProductInfoPopup(e.Model.Product.BaseProduct);
                        });
                    }
                });
        }

        /// <summary>
        /// Unlike a modifier hold, a held component opens the info popup with allergen groups
        /// gathered from its product and modifiers.
        /// </summary>
        private void OnCompoundItemComponentMouseHold(object sender, ModelEventArgs<ICompoundItemComponentEditModel> e)
        {
            TapAndHoldHelper.MouseHold((FrameworkElement)sender, TimeSpan.FromSeconds(1))
                .ContinueWith(t =>
                {
                    if (t.Result)
                    {
                        UiDispatcher.Execute(() => { ShowProductFullInfoPopup(e.Model); });
                    }
                });
        }

        private void OnCompoundItemComponentTouchHold(object sender, ModelEventArgs<ICompoundItemComponentEditModel> e)
        {
            TapAndHoldHelper.TouchHold((FrameworkElement)sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs)
                .ContinueWith(t =>
                {
                    if (t.Result)
                    {
                        UiDispatcher.Execute(() => { ShowProductFullInfoPopup(e.Model); });
                    }
                });
        }

        public ICompoundOrderItemEditModel Model { get; }

        /// <summary>
        /// Restores default splittable modifiers for the given component only. Common modifiers
        /// stay as they are, and allergen flags are not recomputed here.
        /// </summary>
        private void OnCompoundItemResetModifiers(object sender, ModelEventArgs<ICompoundItemComponentEditModel> e)
        {
            ResetModifiers(e.Model, builder.FixedSplittableGroupModifiers, builder.FixedSplittableSimpleModifiers);
            CheckSizesAndUpdateModel();
        }

        /// <summary>
        /// Subtracts one conventional unit, scaled by the owner's amount. Example: owner amount
        /// 0.5, dependent entry amount 1; the first removal leaves 0.5, the second leaves 0 and the
        /// entry is removed. Removal happens only when the amount reaches exactly zero.
        /// </summary>
        private void OnCompoundItemModifierRemoveOne(object sender, ModelEventArgs<ICompoundItemModifierModel> e)
        {
            if (!e.Model.CanRemoveOne)
                throw new InvalidOperationException($"Current amount for “{e.Model.Product.Name}” is {e.Model.Amount}.");
            var entry = GetExistingModifier(e.Model);
            entry.Amount -= GetAbsoluteAmount(entry, e.Model.Group.Owner, 1);
            if (entry.Amount == 0)
            {
                GetModifiers(e.Model.Group.Owner).Remove(entry);
            }

            CheckSizesAndUpdateModel();
            UpdateHasAllergenGroups(e.Model.Group.Owner);
        }

        /// <summary>
        /// Toggles a single-choice modifier. A missing entry is first added with amount 0, so it
        /// falls into the select branch. A selected entry (amount above 0) is removed, which
        /// deselects it.
        /// </summary>
        private void OnCompoundItemSingularModifierClick(object sender, ModelEventArgs<ICompoundItemModifierModel> e)
        {
            var modifiers = GetModifiers(e.Model.Group.Owner);
            IChoiceBindingEntryBuilder bindingEntry;
            if (e.Model.ExistingEntry == null)
            {
                bindingEntry = CreateModifierEntry(e.Model.Group, e.Model.Binding, e.Model.Group.Owner, 0);
                modifiers.Add(bindingEntry);
            }
            else
            {
                bindingEntry = GetExistingModifier(e.Model);
            }
            if (bindingEntry.Amount > 0)
            {
                modifiers.Remove(bindingEntry);
            }
            else
            {
                if (bindingEntry.ParentGroupModifer != null)
                {
                    // Clears the other selected choices of the same parent group. The current
                    // entry still has amount 0 at this point, so it survives this RemoveAll.
                    modifiers.RemoveAll(x => x.ParentGroupModifer == bindingEntry.ParentGroupModifer && x.Amount > 0);
                }
                bindingEntry.Amount = GetAbsoluteAmount(bindingEntry, e.Model.Group.Owner, 1);
            }

            CheckSizesAndUpdateModel();
            UpdateHasAllergenGroups(e.Model.Group.Owner);
        }

        /// <summary>
        /// A new entry starts at one conventional unit. An existing entry grows by one unit scaled
        /// by its owner's amount.
        /// </summary>
        private void OnCompoundItemModifierClick(object sender, ModelEventArgs<ICompoundItemModifierModel> e)
        {
            if (!e.Model.CanAddOne)
                throw new InvalidOperationException($"Current amount for “{e.Model.Product.Name}” is {e.Model.Amount}.");

            if (e.Model.ExistingEntry == null)
                GetModifiers(e.Model.Group.Owner).Add(CreateModifierEntry(e.Model.Group, e.Model.Binding, e.Model.Group.Owner, 1));
            else
            {
                var bindingEntry = GetExistingModifier(e.Model);
                bindingEntry.Amount += GetAbsoluteAmount(bindingEntry, e.Model.Group.Owner, 1);
            }

            CheckSizesAndUpdateModel();
            UpdateHasAllergenGroups(e.Model.Group.Owner);
        }

        /// <summary>
        /// Clicking the size that is already selected clears the size; any other click selects that
        /// size. The predefined price is reset in both cases.
        /// </summary>
        private void OnCompoundItemChangeSize(object sender, ModelEventArgs<IProductSizeModel> e)
        {
            if (Model.SelectedSize == e.Model)
                builder.ProductSize = null;
            else
                builder.ProductSize = e.Model.BaseSize;
            CheckSizesAndUpdateModel(resetPredefinedPrice: true);
        }

        /// <summary>
        /// Products with a scale but no usable size are refused with an error message before
        /// anything changes.
        /// </summary>
        private void OnCompoundItemReplacePrimaryProduct(object sender, ModelEventArgs<IProductModel> e)
        {
            var product = e.Model.BaseProduct;
            if (!CheckAvailableSizes(product))
                return;
            ReplaceComponentProduct(Model.PrimaryComponent, product, true);
        }

        private void OnCompoundItemReplaceSecondaryProduct(object sender, ModelEventArgs<IProductModel> e)
        {
            var product = e.Model.BaseProduct;
            if (!CheckAvailableSizes(product))
                return;
            ReplaceComponentProduct(Model.SecondaryComponent, product, false);
        }

        /// <summary>
        /// Products without a scale always pass. A scaled product passes only if at least one scale
        /// size remains once its disabled sizes are left out.
        /// </summary>
        private static bool CheckAvailableSizes(IProduct product)
        {
            IProductScale scale = product.ModifierSchema.Scale;
            if (scale != null && !scale.GetAvailableSizes(product.DisabledSizes).Any())
            {
                string message = string.Format(OrderScreenLocalResources.CannotAddScaledProductWithoutCompatibleSizesMessageFormat, product.Name, scale.Name);
                Controller.MessageBox.ShowError(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks which half to keep, and a null answer means the user cancelled. The kept half's
        /// amount and its dependent modifier amounts are doubled, and the other half is dropped
        /// together with its modifiers.
        /// </summary>
        private void OnCompoundItemMerge(object sender, RoutedEventArgs e)
        {
            if (builder.PrimaryComponent == null)
                throw new InvalidOperationException("Primary component is null.");
            if (builder.SecondaryComponent == null)
                throw new InvalidOperationException("Order item isn't splitted.");

            var leftCaption = string.Format(OrderScreenLocalResources.SelectLeftCompoundOrderItemComponentAnswer, Model.PrimaryComponent.Product.LocalizedName);
            var rightCaption = string.Format(OrderScreenLocalResources.SelectRightCompoundOrderItemComponentAnswer, builder.SecondaryComponent.GetEntryLocalizedName());
            var isUsePrimary = Controller.MessageBox.ShowVariant1Variant2Cancel(OrderScreenLocalResources.SelectCompoundOrderItemComponentQuestion,
                                                                                CommonUILocalResources.Confirm,
                                                                                leftCaption,
                                                                                rightCaption);
            if (!isUsePrimary.HasValue)
                return;

            var component = isUsePrimary.Value ? builder.PrimaryComponent : builder.SecondaryComponent;
            // Example: each half has amount 0.5 after a split, so the kept half returns to 1; a
            // dependent modifier at 0.5 goes back to 1 as well.
            component.Amount *= 2;
            component.Modifiers.Where(m => !m.IsAmountIndependentOfParentAmount()).ForEach(m => m.Amount *= 2);

            builder.PrimaryComponent = component;
            builder.SecondaryComponent = null;
            CheckSizesAndUpdateModel(resetPredefinedPrice: true);
        }

        /// <summary>
        /// Halves the primary component and its dependent modifiers, then creates a secondary
        /// component for the same dish with the same price list document, predefined price, amount
        /// and copies of the modifiers. Example: amount 1 becomes 0.5 for each half.
        /// </summary>
        private void OnCompoundItemSplit(object sender, RoutedEventArgs e)
        {
            if (builder.PrimaryComponent == null)
                throw new InvalidOperationException("Primary component is null.");
            if (builder.SecondaryComponent != null)
                throw new InvalidOperationException("Order item is already splitted.");

            var component = builder.PrimaryComponent;
            component.Amount /= 2;
            // Dependent modifier amounts are stored already scaled by the owner's amount (see
            // GetAbsoluteAmount), so they must be halved along with it.
            builder.PrimaryComponent.Modifiers.Where(m => !m.IsAmountIndependentOfParentAmount()).ForEach(m => m.Amount /= 2);

            builder.SecondaryComponent = Controller.Services.Orders.GetNewCompountItemComponent(builder.PrimaryComponent.Dish);
            builder.SecondaryComponent.PriceListDocumentId = builder.PrimaryComponent.PriceListDocumentId;
            builder.SecondaryComponent.PredefinedPrice = builder.PrimaryComponent.PredefinedPrice;
            builder.SecondaryComponent.Amount = builder.PrimaryComponent.Amount;
            // Each modifier is copied, so the two halves never share entry objects and editing one
            // half leaves the other unchanged.
            builder.SecondaryComponent.Modifiers.AddRange(builder.PrimaryComponent.Modifiers.Select(item => Controller.Services.Orders.GetCopyOfOrderItem(item)).ToList());

            // The first refresh is what creates Model.SecondaryComponent from the builder, so the
            // null check and the second half's allergen update must come after it.
            CheckSizesAndUpdateModel(true);
            UpdateHasAllergenGroups(Model.PrimaryComponent);

            if (Model.SecondaryComponent == null)
                throw new InvalidOperationException("Secondary component is null.");
            CheckSizesAndUpdateModel(true);
            UpdateHasAllergenGroups(Model.SecondaryComponent);
        }

        /// <summary>
        /// A scaled item cannot be saved without a size. Otherwise the builder is turned into an
        /// item and checked, any non-empty message is shown as an error, and on success the popup
        /// closes with the built item.
        /// </summary>
        private void OnCompoundItemSave(object sender, RoutedEventArgs e)
        {
            if (Model.ProductScale != null && Model.SelectedSize == null)
            {
                Controller.MessageBox.ShowError(OrderScreenLocalResources.ProductSizeMustBeSelected);
                return;
            }

            var fixedItem = builder.ToCompoundOrderItem();
            var message = fixedItem.CheckCompoundOrderItem(fixedItem.FixedCommonGroupModifiers, fixedItem.FixedSplittableGroupModifiers);
            if (!message.IsNullOrEmpty())
            {
                Controller.MessageBox.ShowError(message);
                return;
            }

            ClosePopup(fixedItem);
        }

        /// <summary>
        /// Does nothing if the component already has this product. The builder snapshot is taken
        /// before the replacement so a failed cooking-place update can restore it. The component's
        /// splittable modifiers are reset to the new product's defaults, and only the primary half
        /// decides the cooking place.
        /// </summary>
        private void ReplaceComponentProduct(ICompoundItemComponentEditModel component, [NotNull] IProduct product, bool isPrimary)
        {
            if (component == null)
                throw new InvalidOperationException("Compound item component is null.");
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (component.Product.BaseProduct == product)
                return;
            var builderBackup = Controller.Services.DataFactory.CreateBuilder(builder);
            Controller.Services.Orders.ReplaceCompoundItemComponentProduct(GetComponentBuilder(component), product);
            ResetModifiers(component, builder.FixedSplittableGroupModifiers, builder.FixedSplittableSimpleModifiers);
            if (isPrimary)
                TryUpdateCompoundOrderItemCookingPlace(builderBackup, product);
            CheckSizesAndUpdateModel(true);
            UpdateHasAllergenGroups();
        }

        /// <summary>
        /// Sets the cooking place type from the new product, then collects and upgrades cooking
        /// places for the order's section. If the type is not configured, builder.Update is called
        /// with the snapshot to bring the builder back to its state before the replacement, and the
        /// error is shown.
        /// </summary>
        private void TryUpdateCompoundOrderItemCookingPlace(ICompoundOrderItemBuilder builderBackup, IProduct product)
        {
            if (builderBackup == null)
                throw new ArgumentNullException(nameof(builderBackup));
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            try
            {
                builder.CookingPlaceType = product.GetCookingPlaceType();
                var cookingPlaces = Controller.Services.Orders.CollectCookingPlaces(builder.AsSequence(), order.RestaurantSection);
                Controller.Services.Orders.UpgradeCookingPlaces(builder.AsSequence(), cookingPlaces);
            }
            catch (CookingPlaceTypeNotConfiguredException ex)
            {
                builder.Update(builderBackup);

                Controller.MessageBox.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// A null owner selects the common modifiers shared by the whole item; otherwise the owning
        /// component's own list is used.
        /// </summary>
        private IList<IChoiceBindingEntryBuilder> GetModifiers(ICompoundItemComponentEditModel owner)
        {
            return owner != null
                       ? GetComponentBuilder(owner).Modifiers
                       : builder.CommonModifiers;
        }

        /// <summary>
        /// Finds the builder entry by Id. Single throws if there is no match or more than one
        /// match.
        /// </summary>
        private IChoiceBindingEntryBuilder GetExistingModifier(ICompoundItemModifierModel modifier)
        {
            if (modifier == null)
                throw new ArgumentNullException(nameof(modifier));
            if (modifier.ExistingEntry == null)
                throw new ArgumentException("Model doesn't contain existing modifier.");
            return GetModifiers(modifier.Group.Owner).Single(m => m.Id == modifier.ExistingEntry.Id);
        }

        /// <summary>
        /// Turns a count into a stored amount. Independent modifiers keep the count as is; others
        /// are multiplied by the owner's amount, which is the component amount or, for common
        /// modifiers, builder.GetAmount(). Example: owner amount 0.5 and count 2 give 1.
        /// </summary>
        private decimal GetAbsoluteAmount(IChoiceBindingEntryBuilder modifier, ICompoundItemComponentEditModel owner, int conventionalAmount)
        {
            if (modifier == null)
                throw new ArgumentNullException(nameof(modifier));
            if (modifier.IsAmountIndependentOfParentAmount())
                return conventionalAmount;
            return (owner == null
                        ? builder.GetAmount()
                        : GetComponentBuilder(owner).Amount) * conventionalAmount;
        }

        /// <summary>
        /// Rebuilds the owner's modifier list from the fixed bindings. Every child of every group
        /// binding and every simple binding is left-joined to the binding additions on (product
        /// group, product), with a null group for simple bindings. An addition's default amount
        /// overrides the binding's own default, and entries whose default is not above zero are
        /// skipped.
        /// </summary>
        private void ResetModifiers(ICompoundItemComponentEditModel component, IList<IFixedGroupChoiceBinding> groupModifiers, IList<IFixedSimpleChoiceBinding> simpleModifiers)
        {
            if (groupModifiers == null)
                throw new ArgumentNullException(nameof(groupModifiers));
            if (simpleModifiers == null)
                throw new ArgumentNullException(nameof(simpleModifiers));

            var modifierBindingAdditions = component == null
                                               ? builder.PrimaryComponent.ModifierBindingAdditions
                                               : GetComponentBuilder(component).ModifierBindingAdditions;
            var modifiersList = groupModifiers
                .SelectMany(group => group.ChildBindings.Select(child => new {Group = group, Binding = Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>.CreateLeft(child)}))
                .Concat(simpleModifiers.Select(simple => new {Group = (IFixedGroupChoiceBinding)null, Binding = Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>.CreateRight(simple)}))
                .LeftOuterJoin(modifierBindingAdditions,
                               m => m.Binding.Case(child => new {ProductGroup = m.Group.ProductGroup, child.Product}, simple => new {ProductGroup = (IProductGroup)null, simple.Product}),
                               addition => new {addition.ProductGroup, addition.Product},
                               x => new {Modifier = x.First, DefaultAmount = x.Second.HasValue ? x.Second.Value.DefaultAmount : x.First.Binding.Case(child => child.DefaultAmount, simple => simple.DefaultAmount)})
                .Where(x => x.DefaultAmount > 0)
                .Select(x =>
                        {
                            // This flag is true only for common modifiers (no component) and is
                            // passed on when each new entry is created.
                            var generateItemSaleEventIdSecondary = component == null;
                            var m = x.Modifier.Binding.Case(
                                childBinding => Controller.Services.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), childBinding, x.Modifier.Group.ProductGroup, x.Modifier.Group.Rank, generateItemSaleEventIdSecondary),
                                simpleBinding => Controller.Services.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), simpleBinding, generateItemSaleEventIdSecondary));

                            // Every rebuilt entry gets a fresh Guid and a default amount scaled by
                            // its owner, and Set then replaces the owner's whole list.
                            m.Amount = GetAbsoluteAmount(m, component, x.DefaultAmount);

                            return m;
                        })
                .ToList();
            GetModifiers(component).Set(modifiersList);
        }

        /// <summary>
        /// Builds one entry the same way ResetModifiers does, with the flag set from a null owner
        /// and the amount scaled through GetAbsoluteAmount.
        /// </summary>
        private IChoiceBindingEntryBuilder CreateModifierEntry([NotNull] ICompoundItemModifierGroupModel modifierGroupModel, [NotNull] Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> binding, ICompoundItemComponentEditModel owner, int conventionalAmount)
        {
            if (binding == null)
                throw new ArgumentNullException(nameof(binding));

            var generateItemSaleEventIdSecondary = owner == null;

            var m = binding.Case(
                childBinding => Controller.Services.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), childBinding, modifierGroupModel.ProductGroup, modifierGroupModel.Rank, generateItemSaleEventIdSecondary),
                simpleBinding => Controller.Services.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), simpleBinding, generateItemSaleEventIdSecondary));

            m.Amount = GetAbsoluteAmount(m, owner, conventionalAmount);

            return m;
        }

        /// <summary>
        /// Unscaled items refresh the model directly. For scaled items, sizes disabled for any dish
        /// in the builder, children included, are dropped first. A size is then kept only if the
        /// menu includes it for the primary dish and, when the item is split, for the secondary
        /// dish too, using the order section, price category, each half's price list document and
        /// the pricing time.
        /// </summary>
        private void CheckSizesAndUpdateModel(bool resetPredefinedPrice = false)
        {
            if (Model.ProductScale == null)
            {
                Model.Update(builder, resetPredefinedPrice);
                return;
            }

            var excludedSizes = builder.WithIncludedChildren()
                                       .SelectMany(x => x.Dish.DisabledSizes);
            var allowedSizes = Model.AllProductScaleSizes.Except(excludedSizes)
                                    .Where(size => ServiceFactory.Instance.PriceList.GetIncludedInMenu(
                                                builder.PrimaryComponent.Dish, size, order.RestaurantSection, Model.PriceCategory, builder.PrimaryComponent.PriceListDocumentId, Model.OrderPricingTime) &&
                                                (builder.SecondaryComponent == null || ServiceFactory.Instance.PriceList.GetIncludedInMenu(
                                                builder.SecondaryComponent.Dish, size, order.RestaurantSection, Model.PriceCategory, builder.SecondaryComponent.PriceListDocumentId, Model.OrderPricingTime)))
                                    .ToList();

            // Stop-list sizes are hidden only when the user lacks the stop-list sale permission
            // and the front setting hides out-of-stock items. Only the primary dish is checked,
            // with an amount of 1.
            if (!Controller.ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_SELL_STOP_LIST) &&
                Controller.Services.FrontEntities.GetSingleton<IFrontGroupSettings>().HideOutOfStockItemsFromPos)
            {
                allowedSizes = allowedSizes.Where(size => !ServiceFactory.Instance.StopList.IsInStopList(builder.PrimaryComponent.Dish, size, 1)).ToList();
            }

            if (comboGroupResrictions != null)
            {
                allowedSizes = comboGroupResrictions.GetAvailableSizesForCompoundInComboGroup(
                   allowedSizes,
                   builder.PrimaryComponent.Dish,
                   builder.SecondaryComponent?.Dish);
            }

            // If the selected size is no longer allowed, the first allowed size is used, or null
            // if none is left, and the price reset is forced. Example: with S selected and only M
            // and L allowed, the size becomes M.
            if (builder.ProductSize != null && !allowedSizes.Contains(builder.ProductSize))
            {
                builder.ProductSize = allowedSizes.FirstOrDefault();
                resetPredefinedPrice = true;
            }

            Model.Update(builder, allowedSizes, resetPredefinedPrice);
        }

        /// <summary>
        /// Maps a component model to its builder by reference: only the model's current secondary
        /// component maps to the secondary builder, and every other component maps to the primary.
        /// </summary>
        private ICompoundItemComponentBuilder GetComponentBuilder(ICompoundItemComponentEditModel component)
        {
            if (component == null)
                throw new ArgumentNullException(nameof(component));
            return component != Model.SecondaryComponent
                       ? builder.PrimaryComponent
                       : builder.SecondaryComponent;
        }

        /// <summary>
        /// Creates a new builder whose primary component uses the product, price list document,
        /// amount and guest from the parameters. Scaled products get the scale's available default
        /// size for the section, price category, document and pricing time; unscaled products get
        /// no size.
        /// </summary>
        private static ICompoundOrderItemBuilder CreateBuilder([NotNull] CompoundItemCreateParams createParams, [CanBeNull] IClientPriceCategory priceCategory, DateTime? orderPricingTime)
        {
            if (createParams == null)
                throw new ArgumentNullException(nameof(createParams));

            var builder = Controller.Services.Orders.GetNewCompoundOrderItem(
                                    Guid.NewGuid(),
                                                    createParams.Product,
                                                    createParams.Section,
                                                    createParams.ModifierSchema,
                                                    priceCategory,
                                                    createParams.SelectedPriceListDocument,
                                                    createParams.UseBasePriceListDocument);

            builder.PrimaryComponent = Controller.Services.Orders.GetNewCompountItemComponent(createParams.Product);
            builder.PrimaryComponent.PriceListDocumentId = createParams.PriceListDocumentId;
            builder.PrimaryComponent.Amount = createParams.Amount;
            builder.GuestId = createParams.GuestId;
            var scale = createParams.ModifierSchema.Scale;
            builder.ProductSize = scale != null
                                      ? scale.GetAvailableDefaultSize(createParams.Product, createParams.Section, priceCategory, createParams.PriceListDocumentId, orderPricingTime)
                                      : null;
            return builder;
        }

        /// <summary>
        /// With an owner, its flag is set if the owner's product, any common modifier or any of the
        /// owner's modifiers has allergen groups. With no owner, modifiers holds the common list
        /// and both halves are recomputed; the secondary half only when it exists.
        /// </summary>
        private void UpdateHasAllergenGroups(ICompoundItemComponentEditModel owner = null)
        {
            IList<IChoiceBindingEntryBuilder> modifiers = GetModifiers(owner);
            if (owner != null)
            {
                owner.HasAllergenGroups =
                    Controller.Services.AllergenGroup.HasAllergenGroups(owner.Product.Id)
                    || builder.CommonModifiers.Any(m => Controller.Services.AllergenGroup.HasAllergenGroups(m.Dish.Id))
                    || modifiers.Any(m => Controller.Services.AllergenGroup.HasAllergenGroups(m.Dish.Id));
            }
            else
            {
                var primaryComponentGroups = Controller.Services.AllergenGroup.GetAllergenGroupsForProduct(Model.PrimaryComponent.Product.Id);
                var primaryComponentModifiers = GetModifiers(Model.PrimaryComponent);

                Model.PrimaryComponent.HasAllergenGroups =
                    primaryComponentGroups.Any()
                    || modifiers.Any(m => Controller.Services.AllergenGroup.HasAllergenGroups(m.Dish.Id))
                    || primaryComponentModifiers.Any(m => Controller.Services.AllergenGroup.HasAllergenGroups(m.Dish.Id));

                if (Model.SecondaryComponent != null)
                {
                    var secondaryComponentGroups = Controller.Services.AllergenGroup.GetAllergenGroupsForProduct(Model.SecondaryComponent.Product.Id);
                    var secondaryComponentModifiers = GetModifiers(Model.SecondaryComponent);

                    Model.SecondaryComponent.HasAllergenGroups =
                        secondaryComponentGroups.Any()
                        || modifiers.Any(m => Controller.Services.AllergenGroup.HasAllergenGroups(m.Dish.Id))
                        || secondaryComponentModifiers.Any(m => Controller.Services.AllergenGroup.HasAllergenGroups(m.Dish.Id));
                }
            }
        }

        /// <summary>
        /// Merges the component product's allergen groups with those of the common modifiers and
        /// the component's own modifiers. Union removes duplicates before the popup shows them.
        /// </summary>
        private void ShowProductFullInfoPopup(ICompoundItemComponentEditModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            var allAllergenGroups = Controller.Services.AllergenGroup.GetAllergenGroupsForProduct(model.Product.Id);

            var modifierGroups = builder.CommonModifiers.Concat(GetModifiers(model))
                                        .SelectMany(m => Controller.Services.AllergenGroup.GetAllergenGroupsForProduct(m.Dish.Id));

            var allergenGroups = allAllergenGroups.Union(modifierGroups);

            ViewManager.ShowFullProductInfoPopup(model.Product.BaseProduct, allergenGroups);
        }
    }
}
