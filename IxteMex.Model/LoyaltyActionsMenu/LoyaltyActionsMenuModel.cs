/*
 * Keeps a tree of loyalty actions (information prompts, upsales, free products and two kinds of
 * combo) in step with each LoyaltyResult passed to Update, and exposes the children of whichever
 * group the user has drilled into. Update splits the programs' data by kind and reconciles each
 * kind against the root's current children. Nodes whose source action is gone are removed, new
 * ones are added and matched ones are left in place. A label node per kind is added or removed
 * alongside. CurrentGroup is a dependency property whose change callback re-points the
 * LoyaltyActions collection, and a static tracker derives CanDrillUp from it; Update must be
 * called on the UI dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.VisualConfig;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Utils;
using IxteMex.Localization.Resources;
using IxteMex.Model.DynamicRegion;
using IxteMex.Model.Products;
using IxteMex.Model.Products.Menus;
using BaseMenuModel = IxteMex.Model.Products.Menus.BaseMenuModel;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// Menu model whose root group is built once and then mutated by every Update rather than
    /// replaced, so the view's bound collections stay valid.
    /// </summary>
    internal sealed class LoyaltyActionsMenuModel : BaseDynamicRegionMenuModel, ILoyaltyActionsMenuModel
    {
        /// <summary>
        /// Starts with an empty root as the visible group; priceCategory is optional and is only
        /// used when pricing RMS combos.
        /// </summary>
        public LoyaltyActionsMenuModel(
            IProductPriceProvider productPriceProvider,
            IObservable<Unit> allProductsUpdateCompletedNotifications,
            IDisposable expirationInfoSubscription,
            IClientPriceCategory priceCategory = null)
            : base(productPriceProvider, allProductsUpdateCompletedNotifications, expirationInfoSubscription)
        {
            this.priceCategory = priceCategory;
            loyaltyActionsRoot = LoyaltyActionGroupModel.CreateRoot();
            // Setting CurrentGroup here fires CurrentGroupChanged while LoyaltyActions is still
            // null, which is why that callback guards against null and why the collection is
            // created from CurrentGroup.Children on the next line.
            CurrentGroup = loyaltyActionsRoot;
            // The predicate admits every node, so the collection mirrors the current group;
            // AddDisposable ties its lifetime to this model.
            LoyaltyActions = this.AddDisposable(ReadOnlyFilterCollection<ILoyaltyActionTreeNodeModel>.Create(CurrentGroup.Children, _ => true));
            ColumnsCount = 1;
            // With one column this is FastProductPanelHeight minus 3, clamped to 1..6; for example
            // a height of 10 gives min(7, 6) = 6, and a height of 3 gives max(0, 1) = 1.
            RowsCount = Math.Max(
                Math.Min(VisualConfiguration.Instance.FastProductPanelHeight - ColumnsCount * 2 - 1, 6),
                1);
            // Runs after the root and CurrentGroup are set, so the tracked CanDrillUp value is
            // computed from a fully built model.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Reconciles the whole tree with a new loyalty result in a fixed order: prompts, upsales,
        /// free products, then selectable and non-selectable combos. It ends by fixing CurrentGroup
        /// and IsEmpty.
        /// </summary>
        public void Update(LoyaltyResult loyaltyInfo)
        {
            if (loyaltyInfo == null)
            {
                throw new ArgumentNullException("loyaltyInfo");
            }

            // The tree is bound to the UI, so the caller must be on the UI dispatcher thread.
            UiDispatcher.VerifyAccess();
            // Only a reference check: a different object with equal content still goes through the
            // full reconcile, where unchanged nodes are simply matched and kept.
            if (ReferenceEquals(loyaltyInfo, lastSeenLoyaltyResult))
            {
                return;
            }

            lastSeenLoyaltyResult = loyaltyInfo;

            // Upsales from all programs share one list; UpdatePrompts takes those with no
            // products, and UpdateUpsales takes those with one or more.
            List<Upsale> upsales = loyaltyInfo.Programs.SelectMany(p => p.Upsales).ToList();

            UpdatePrompts(upsales);
            // Program names are resolved per upsale only when a new node is actually created.
            UpdateUpsales(upsales, u => GetProgramNameByUpsale(loyaltyInfo, u));
            
            List<FreeProductsGroup> freeProductsGroups = loyaltyInfo.Programs.SelectMany(p => p.FreeProducts).ToList();

            UpdateFreeProducts(freeProductsGroups, g => GetProgramNameByFreeProductsGroup(loyaltyInfo, g));
            // Pairs every combo specification with the id of the program that owns it, so combo
            // models can carry their program id.
            IReadOnlyCollection<(Guid programId, ComboSpecification spec)> comboSpecifications =
                loyaltyInfo.Programs.SelectMany(p => p.Combos.Select(c => (p.ProgramId, c))).ToList();

            // Keeps the first AvailableCombo per SpecificationId and pairs it with the first
            // specification whose SourceActionId equals that id. A combo with no such
            // specification gets a default tuple whose spec is null, and the Where drops it.
            List<KeyValuePair<AvailableCombo, (Guid programId, ComboSpecification spec)>> availableCombosWithSpec = loyaltyInfo.Programs
                .SelectMany(p => p.AvailableCombos)
                .GroupBy(c => c.SpecificationId)
                .Select(gr => gr.First())
                .ToDictionary(availableCombo => availableCombo,
                    availableCombo => comboSpecifications.FirstOrDefault(c => c.spec.SourceActionId == availableCombo.SpecificationId))
                .Where(pair => !(pair.Value.spec is null))
                .ToList();

            // A combo is selectable only when every entry in OrderItemIds has a non-null Value;
            // for example one with entries [id, null] falls into the other list.
            List<KeyValuePair<AvailableCombo, (Guid programId, ComboSpecification spec)>> selectableAvailableCombos = availableCombosWithSpec
                .Where(p => p.Key.OrderItemIds.All(i => i.Value != null))
                .ToList();

            // Everything not selectable is shown as an add-product-and-collect action instead.
            List<KeyValuePair<AvailableCombo, (Guid programId, ComboSpecification spec)>> notSelectableAvailableCombos =
                availableCombosWithSpec.Except(selectableAvailableCombos).ToList();

            UpdateAvailableCombos<IActionCollectComboModel>(
                selectableAvailableCombos,
                LoyaltyActionType.CollectCombo,
                BrarovoCard5LocalResources.ComboGroupName,
                (specification, availableCombo, programId, parent) =>
                    new ActionCollectComboModel(specification, availableCombo, programId, parent));

            UpdateAvailableCombos<IActionAddProductAndCollectComboModel>(
                notSelectableAvailableCombos,
                LoyaltyActionType.AddProductAndCollectCombo,
                BrarovoCard5LocalResources.AddProductAndCollectComboGroupName,
                (specification, availableCombo, programId, parent) =>
                    new ActionAddProductAndCollectComboModel(specification, availableCombo, programId, parent));

            // A drilled-into group that reconciliation removed from the root would leave the view
            // on a detached node, so the view falls back to the root. Only the root's direct
            // children are checked.
            if (!ReferenceEquals(CurrentGroup, loyaltyActionsRoot) && !loyaltyActionsRoot.Children.Contains(CurrentGroup))
            {
                CurrentGroup = loyaltyActionsRoot;
            }
            // Labels are children too, but each one is removed together with the last node of its
            // kind, so this reflects whether any actions remain.
            IsEmpty = !loyaltyActionsRoot.Children.Any();
        }
        
        /// <summary>
        /// First throws when no program lists the group; the groups passed in were taken from these
        /// same programs, so one is found, and the first listing program wins.
        /// </summary>
        private static string GetProgramNameByFreeProductsGroup(LoyaltyResult loyaltyResult,
            FreeProductsGroup freeProductsGroup)
            => loyaltyResult.Programs.First(program => program.FreeProducts.Contains(freeProductsGroup)).Name;

        private static string GetProgramNameByUpsale(LoyaltyResult loyaltyResult, Upsale upsale)
            => loyaltyResult.Programs.First(program => program.Upsales.Contains(upsale)).Name;

        /// <summary>
        /// Upsales without products become plain prompt nodes on the root, matched to existing
        /// prompts by node Id against the upsale's SourceActionId.
        /// </summary>
        private void UpdatePrompts(IList<Upsale> upsales)
        {
            if (upsales == null)
            {
                throw new ArgumentNullException("upsales");
            }

            var promptsInMenu = loyaltyActionsRoot.Children.OfType<ILoyaltyPromptModel>().ToList();

            var upsalesWithoutOptions = upsales.Where(u => u.Products.Count == 0).ToList();
            foreach (var pair in EnumerableExtensions.FullOuterJoin(
                promptsInMenu, 
                upsalesWithoutOptions, 
                m => m.Id, 
                u => u.SourceActionId))
            {
                // A prompt that is still present keeps its existing node.
                if (pair.First.HasValue && pair.Second.HasValue)
                {
                    continue;
                }
                
                if (pair.First.HasValue)
                {
                    loyaltyActionsRoot.RemoveChild(pair.First.Value);
                }
                
                if (pair.Second.HasValue)
                {
                    loyaltyActionsRoot.AddChild(new LoyaltyPromptModel(pair.Second.Value, loyaltyActionsRoot));
                }
            }

            // One information label stays on the root while at least one prompt exists and is
            // removed when none do.
            if (upsalesWithoutOptions.Any())
            {
                AddSimpleLabelIfNeeded(
                    loyaltyActionsRoot,
                    BrarovoCard5LocalResources.InformationGroupName,
                    LoyaltyActionType.Prompt);
            }
            else
            {
                RemoveSimpleLabelIfNeeded(loyaltyActionsRoot, LoyaltyActionType.Prompt);
            }
        }

        // Апсейл
        private void UpdateUpsales(IList<Upsale> upsales, Func<Upsale, string> progamNameByUpsaleFunc)
        {
            if (upsales == null)
            {
                throw new ArgumentNullException("upsales");
            }

            // Existing single-product upsale actions are found by Type and matched by GroupId,
            // which holds the upsale's SourceActionId given at creation.
            var promptsInMenu = loyaltyActionsRoot.Children.OfType<ILoyaltyActionWithProductModel>().Where(i => i.Type == LoyaltyActionType.Upsale).ToList();

            var upsalesWithOneOption = upsales.Where(u => u.Products.Count == 1).ToList();
            foreach (var pair in EnumerableExtensions.FullOuterJoin(
                promptsInMenu, 
                upsalesWithOneOption, 
                e => e.GroupId, 
                e => e.SourceActionId))
            {
                if (pair.First.HasValue && pair.Second.HasValue)
                {
                    continue;
                }

                if (pair.First.HasValue)
                {
                    loyaltyActionsRoot.RemoveChild(pair.First.Value);
                }

                if (pair.Second.HasValue)
                {
                    var upsale = pair.Second.Value;
                    // The upsale's only product is resolved through the product catalogue so the
                    // action shows the menu's product model.
                    var menuProduct = ModelFactory.AllProducts.GetProduct(upsale.Products[0].Id);
                    loyaltyActionsRoot.AddChild(new LoyaltyActionWithProductModel(
                        menuProduct,
                        loyaltyActionsRoot,
                        progamNameByUpsaleFunc(upsale),
                        upsale.SourceActionId,
                        LoyaltyActionType.Upsale));
                }
            }

            // Upsales with several products are shown as sub-groups, matched to existing groups by
            // group Id against SourceActionId.
            List<IUpsaleGroupModel> upsaleGroupsInMenu = loyaltyActionsRoot.Children.OfType<IUpsaleGroupModel>().ToList();
            var upsalesWithSeveralOptions = upsales.Where(u => u.Products.Count > 1).ToList();
            foreach (var pair in EnumerableExtensions.FullOuterJoin(
                upsaleGroupsInMenu, 
                upsalesWithSeveralOptions,
                e => e.Id, 
                e => e.SourceActionId))
            {
                if (pair.First.HasValue && pair.Second.HasValue)
                {
                    continue;
                }

                if (pair.First.HasValue)
                {
                    loyaltyActionsRoot.RemoveChild(pair.First.Value);
                }

                if (pair.Second.HasValue)
                {
                    var upsale = pair.Second.Value;
                    string actionName = progamNameByUpsaleFunc(upsale);
                    // Lazily projected; it is enumerated once, when the actions below are built.
                    IEnumerable<IProductModel> products = upsale.Products
                        .Select(p => ModelFactory.AllProducts.GetProduct(p.Id));

                    // The new group gets its own upsale label before its product actions are
                    // added.
                    var groupModel = new UpsaleGroupModel(upsale, loyaltyActionsRoot);
                    AddSimpleLabelIfNeeded(
                        groupModel,
                        BrarovoCard5LocalResources.UpsaleGroupName,
                        LoyaltyActionType.Upsale);

                    IEnumerable<LoyaltyActionWithProductModel> actions = products
                        .Select(
                            p => new LoyaltyActionWithProductModel(ModelFactory.AllProducts.GetProduct(p.Id), 
                                groupModel, 
                                actionName, 
                                upsale.SourceActionId,
                                LoyaltyActionType.Upsale));
                    // Converted to the tree-node interface and materialised before being handed to
                    // the group.
                    groupModel.AddChildren(actions.OfType<ILoyaltyActionTreeNodeModel>().ToList());
                    // The group is attached to the root only after it is fully populated.
                    loyaltyActionsRoot.AddChild(groupModel);
                }
            }

            // The root's upsale label covers both single actions and multi-option groups and is
            // removed only when neither kind remains.
            if (upsalesWithOneOption.Any() || upsalesWithSeveralOptions.Any())
            {
                var upsaleGroupName = BrarovoCard5LocalResources.UpsaleGroupName;
                AddSimpleLabelIfNeeded(
                    loyaltyActionsRoot,
                    upsaleGroupName,
                    LoyaltyActionType.Upsale);
            }
            else
            {
                RemoveSimpleLabelIfNeeded(loyaltyActionsRoot, LoyaltyActionType.Upsale);
            }
        }

        // Подарки
        private void UpdateFreeProducts(
            IList<FreeProductsGroup> freeProductsGroups,
            Func<FreeProductsGroup, string> progamNameByFreeProductGroup)
        {
            if (freeProductsGroups == null)
            {
                throw new ArgumentNullException("freeProductsGroups");
            }

            if (progamNameByFreeProductGroup == null)
            {
                throw new ArgumentNullException("progamNameByFreeProductGroup");
            }

            // Flattens groups into (group, product) pairs and skips empty groups; for example
            // group A with two products and group B with one give three pairs, which means a
            // folder.
            var availableFreeProducts = freeProductsGroups
                .Where(g => g.Products.Any())
                .ToDictionary(g => g, g => g.Products)
                .SelectMany(pair => pair.Value.Select(product => Tuples.Pair(pair.Key, product)))
                .ToList();
            // SingleOrDefault assumes at most one loose free-product action on the root and throws
            // if it finds more.
            ILoyaltyActionWithProductModel freeProductInMenu = loyaltyActionsRoot.Children.OfType<ILoyaltyActionWithProductModel>()
                .SingleOrDefault(t => t.Type == LoyaltyActionType.FreeProduct);

            // The loose action survives only when exactly one pair remains and its base product
            // equals that pair's product; otherwise it is removed together with its label.
            if (freeProductInMenu != null && !(availableFreeProducts.Count == 1
                && freeProductInMenu.Product.BaseProduct.Equals(availableFreeProducts[0].Second.Product)))
            {
                loyaltyActionsRoot.RemoveChild(freeProductInMenu);
                freeProductInMenu = null;
                RemoveSimpleLabelIfNeeded(loyaltyActionsRoot, LoyaltyActionType.FreeProduct);
            }

            // Adds the loose action and its label when there is exactly one pair and no surviving
            // action already shows it.
            if (availableFreeProducts.Count == 1 && freeProductInMenu == null)
            {
                FreeProductsGroup freeProductGroup = availableFreeProducts[0].First;
                FreeProduct freeProduct = availableFreeProducts[0].Second;
                var productInMenu = ModelFactory.AllProducts.GetProduct(freeProduct.Product.Id);
                loyaltyActionsRoot.AddChild(new LoyaltyActionWithProductModel(productInMenu,
                    loyaltyActionsRoot, 
                    progamNameByFreeProductGroup(freeProductGroup),
                    freeProductGroup.SourceActionId,
                    LoyaltyActionType.FreeProduct,
                    freeProduct.ProductSizes));
                AddSimpleLabelIfNeeded(
                    loyaltyActionsRoot,
                    BrarovoCard5LocalResources.FreeProductGroupName,
                    LoyaltyActionType.FreeProduct);
            }

            // A folder exists only if an earlier update saw more than one pair.
            var freeProductFolder = loyaltyActionsRoot.Children.OfType<IFreeProductsGroupModel>().SingleOrDefault();

            // With zero or one pair the folder is dropped; the single case was handled as a loose
            // action above.
            if (freeProductFolder != null && availableFreeProducts.Count <= 1)
            {
                loyaltyActionsRoot.RemoveChild(freeProductFolder);
            }
            else if (freeProductFolder != null)
            {
                // Diffs the folder's current actions against all free products instead of
                // rebuilding it, so unchanged actions keep their identity.
                var actionsInGroup = freeProductFolder.Children.OfType<ILoyaltyActionWithProductModel>().ToList();
                var productsInGroup = new List<IProduct>();

                var menuProducts =
                    actionsInGroup.Select(x => x.Product.BaseProduct).ToList();

                var freeProducts =
                    freeProductsGroups.SelectMany(x => x.Products).Select(x => x.Product).ToList();

                // Matches like a multiset: each free product consumes one equal menu product. For
                // example menu [X, Y] against free [X, X, Z] leaves menu [Y] to remove and free
                // [X, Z] to add.
                foreach (var freeProduct in freeProducts)
                {
                    if (menuProducts.Contains(freeProduct))
                    {
                        productsInGroup.Add(freeProduct);
                        menuProducts.Remove(freeProduct);
                    }
                }
                foreach (var freeProduct in productsInGroup)
                {
                    freeProducts.Remove(freeProduct);
                }
                foreach (var removedProduct in menuProducts)
                {
                    var product = actionsInGroup.Find(x => x.Product.BaseProduct == removedProduct);
                    freeProductFolder.RemoveChild(product);
                    actionsInGroup.Remove(product);
                }

                foreach (var addedProduct in freeProducts)
                {
                    // When the same product appears in several groups, the first matching pair
                    // supplies the program name, source action and sizes.
                    var product = availableFreeProducts.Find(x => x.Second.Product == addedProduct);
                    freeProductFolder.AddChild(new LoyaltyActionWithProductModel(
                        ModelFactory.AllProducts.GetProduct(addedProduct.Id), 
                        freeProductFolder,
                        progamNameByFreeProductGroup(product.First),
                        product.First.SourceActionId,
                        LoyaltyActionType.FreeProduct,
                        product.Second.ProductSizes));
                }
            }
            else if (availableFreeProducts.Count > 1)
            {
                var newFreeProductsFolder = new FreeProductGroupModel(loyaltyActionsRoot);

                AddSimpleLabelIfNeeded(
                    newFreeProductsFolder,
                    BrarovoCard5LocalResources.FreeProductGroupName,
                    LoyaltyActionType.FreeProduct);

                availableFreeProducts.ForEach(groupWithProduct =>
                {
                    var productInMenu = ModelFactory.AllProducts.GetProduct(groupWithProduct.Second.Product.Id);
                    var action = new LoyaltyActionWithProductModel(productInMenu,
                        newFreeProductsFolder, 
                        progamNameByFreeProductGroup(groupWithProduct.First),
                        groupWithProduct.First.SourceActionId,
                        LoyaltyActionType.FreeProduct,
                        groupWithProduct.Second.ProductSizes);

                    newFreeProductsFolder.AddChild(action);
                });

                // Attached to the root only after all its actions are added.
                loyaltyActionsRoot.AddChild(newFreeProductsFolder);
            }
        }

        //Акционные комбо
        private void UpdateAvailableCombos<TActionComboModel>(
            List<KeyValuePair<AvailableCombo, (Guid programId, ComboSpecification spec)>> availableComboWithSpecification,
            LoyaltyActionType comboType,
            string simpleLabelText,
            Func<ComboSpecification, AvailableCombo, Guid, ILoyaltyActionGroupModel, TActionComboModel> comboModelCreatorFunc)
            where TActionComboModel : IAvailableComboActionModel
        {
            // Keeps one entry per specification SourceActionId, the first one seen, so the join
            // below sees unique keys.
            availableComboWithSpecification = availableComboWithSpecification.Distinct(i => i.Value.spec.SourceActionId).ToList();
            // Only nodes of this model type are considered, so the collect and add-product combo
            // kinds are reconciled independently of each other.
            var comboActionInMenu = loyaltyActionsRoot.Children.OfType<TActionComboModel>().ToList();

            // With nothing to show, this kind's label and all its nodes are removed; when no nodes
            // exist the label is left untouched.
            if (availableComboWithSpecification.IsEmpty())
            {
                if (comboActionInMenu.Any())
                {
                    RemoveSimpleLabelIfNeeded(loyaltyActionsRoot, comboType);
                    comboActionInMenu.ForEach(i => loyaltyActionsRoot.RemoveChild(i));
                }
                return;
            }
            AddSimpleLabelIfNeeded(loyaltyActionsRoot, simpleLabelText, comboType);
            var pairs = comboActionInMenu.FullOuterJoin(availableComboWithSpecification,
                i => i.ComboSpecification.SourceActionId,
                i => i.Value.spec.SourceActionId);
            foreach (var pair in pairs)
            {
                // Unlike the other kinds, a matched combo node is refreshed in place with the
                // latest AvailableCombo.
                if (pair.First.HasValue && pair.Second.HasValue)
                {
                    var model = pair.First.Value;
                    var availableCombo = pair.Second.Value;
                    model.Update(availableCombo.Key);
                    continue;
                }

                if (pair.First.HasValue)
                {
                    loyaltyActionsRoot.RemoveChild(pair.First.Value);
                }

                if (pair.Second.HasValue)
                {
                    // The caller's factory picks the concrete model, always parented to the root.
                    var comboItemModel = comboModelCreatorFunc(
                        pair.Second.Value.Value.spec,
                        pair.Second.Value.Key,
                        pair.Second.Value.Value.programId,
                        loyaltyActionsRoot);
                    // Price is set once, at creation; matched nodes are not re-priced on later
                    // updates.
                    SetComboPrice(comboItemModel, pair.Second.Value.Value.spec);
                    loyaltyActionsRoot.AddChild(comboItemModel);
                }
            }
        }

        /// <summary>
        /// Рассчитывает цену комбо в зависимости от его состава и устанавливает ее в свойства Price, SizeName и HasPriceVariation
        /// </summary>
        private void SetComboPrice(IBaseAddComboActionModel model, ComboSpecification spec)
        {
            // Only RMS combos get a calculated price; others keep the model's default price
            // fields.
            if (!spec.IsRmsCombo)
            {
                return;
            }

            // A null result from the calculator leaves the model's price fields unchanged.
            var priceAndVariationFlag = ComboPriceCalculator.GetDisplayPrice(spec, priceCategory, ServiceFactory.Instance.PriceList);
            if (!priceAndVariationFlag.HasValue)
            {
                return;
            }

            (decimal comboPrice, bool hasPriceVariation, IProductSize size) = priceAndVariationFlag.Value;

            // The price properties are set per concrete class, so any other model type falls
            // through unchanged.
            switch (model)
            {
                case ActionCreateComboModel create:
                    create.Price = comboPrice;
                    create.HasPriceVariation = hasPriceVariation;
                    // A null size leaves SizeName null.
                    create.SizeName = size?.Name;
                    break;
                case ActionCollectComboModel collect:
                    collect.Price = comboPrice;
                    collect.HasPriceVariation = hasPriceVariation;
                    collect.SizeName = size?.Name;
                    break;
                case ActionAddProductAndCollectComboModel addProduct:
                    addProduct.Price = comboPrice;
                    addProduct.HasPriceVariation = hasPriceVariation;
                    addProduct.SizeName = size?.Name;
                    break;
            }
        }

        /// <summary>
        /// Ensures a group holds a single label of the given type; an existing label is kept even
        /// if its text differs from groupName.
        /// </summary>
        private static void AddSimpleLabelIfNeeded(
            ILoyaltyActionGroupModel groupModel,
            string groupName,
            LoyaltyActionType groupType)
        {
            if (groupModel == null)
            {
                throw new ArgumentNullException("groupModel");
            }

            if (groupName == null)
            {
                throw new ArgumentNullException("groupName");
            }

            // SingleOrDefault throws if two labels of the same type are already present, so
            // callers add labels only through this method.
            var labelNode = groupModel.Children.OfType<ILoyaltyActionSimpleLabelModel>()
                .SingleOrDefault(i => i.Type == groupType);
            if (labelNode == null)
            {
                groupModel.AddChild(new LoyaltyActionSimpleLabelModel(groupModel, groupName, groupType));
            }
        }

        /// <summary>
        /// Removes this type's label if present; missing labels are ignored.
        /// </summary>
        private static void RemoveSimpleLabelIfNeeded(
            ILoyaltyActionGroupModel groupModel,
            LoyaltyActionType groupType)
        {
            if (groupModel == null)
            {
                throw new ArgumentNullException("groupModel");
            }

            var labelNode =
                groupModel.Children.OfType<ILoyaltyActionSimpleLabelModel>().SingleOrDefault(i => i.Type == groupType);
            if (labelNode != null)
            {
                groupModel.RemoveChild(labelNode);
            }
        }

        /// <summary>
        /// Moves one level up the tree; at the root it does nothing, which matches CanDrillUp being
        /// false there.
        /// </summary>
        public void DrillUp()
        {
            if (ReferenceEquals(CurrentGroup, loyaltyActionsRoot))
            {
                return;
            }

            CurrentGroup = CurrentGroup.Parent;
        }

        /// <summary>
        /// Marks the group's children as read before switching the view to it.
        /// </summary>
        public void DrillDown(ILoyaltyActionGroupModel group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            group.MarkChildrenAsRead();
            CurrentGroup = group;
        }

        /// <summary>
        /// Re-points the visible collection at the new group's children; skipped during
        /// construction, when LoyaltyActions is not yet assigned, and for a null group.
        /// </summary>
        private void CurrentGroupChanged(DpChangedEventArgs<ILoyaltyActionGroupModel> args)
        {
            if (LoyaltyActions != null && args.NewValue != null)
            {
                LoyaltyActions.SetSource(args.NewValue.Children);
            }
        }

        /// <summary>
        /// Static adapter so the change handler can be passed at property registration and forward
        /// to the instance.
        /// </summary>
        private static void CurrentGroupChanged_UpdateCache(LoyaltyActionsMenuModel self,
            DpChangedEventArgs<ILoyaltyActionGroupModel> e)
        {
            self.CurrentGroupChanged(e);
        }

        /// <summary>
        /// Backed by a private dependency property so that changing it both notifies the tracker
        /// and runs CurrentGroupChanged.
        /// </summary>
        private ILoyaltyActionGroupModel CurrentGroup
        {
            get { return (ILoyaltyActionGroupModel)GetValue(CurrentGroupProperty); }
            set { SetValue(CurrentGroupProperty, value); }
        }

        /// <summary>
        /// Read-only outside the class; its default of true holds until the first Update runs.
        /// </summary>
        public bool IsEmpty
        {
            get { return (bool) GetValue(IsEmptyProperty); }
            private set { SetValue(IsEmptyPropertyKey, value); }
        }

        /// <summary>
        /// Shared by all instances; it keeps CanDrillUp in step with CurrentGroup.
        /// </summary>
        private static readonly Common.Ui.DependencyTracking.DependenciesTracker<LoyaltyActionsMenuModel> Tracker =
            new Common.Ui.DependencyTracking.DependenciesTracker<LoyaltyActionsMenuModel>();

        private readonly ILoyaltyActionGroupModel loyaltyActionsRoot;
        private readonly IClientPriceCategory priceCategory;
        /// <summary>
        /// Holds the last result applied, for the reference check at the top of Update.
        /// </summary>
        private LoyaltyResult lastSeenLoyaltyResult;

        private static readonly DependencyProperty CurrentGroupProperty;
        private static readonly DependencyPropertyKey IsEmptyPropertyKey;
        public static readonly DependencyProperty IsEmptyProperty;

        public ReadOnlyFilterCollection<ILoyaltyActionTreeNodeModel> LoyaltyActions { get; }

        /// <summary>
        /// Returns a snapshot list so callers can enumerate while the tree changes.
        /// </summary>
        protected override IEnumerable<IBaseMenuTreeNodeModel> CurrentChildren =>
            CurrentGroup.Children.ToList();

        /// <summary>
        /// Registers the dependency properties before the tracker dependency that refers to
        /// CurrentGroupProperty.
        /// </summary>
        static LoyaltyActionsMenuModel()
        {
            CurrentGroupProperty = DependencyPropertyHelper<LoyaltyActionsMenuModel>.Register(o => o.CurrentGroup, null,
                CurrentGroupChanged_UpdateCache);
            IsEmptyPropertyKey = DependencyPropertyHelper<LoyaltyActionsMenuModel>.RegisterReadOnly(o => o.IsEmpty, true);
            IsEmptyProperty = IsEmptyPropertyKey.DependencyProperty;
            // CanDrillUp is recomputed whenever CurrentGroup changes and is true only when the
            // view is below the root.
            Tracker.AddDependency(CanDrillUpPropertyKey,
                m => !ReferenceEquals(m.CurrentGroup, m.loyaltyActionsRoot),
                CurrentGroupProperty);
        }
    }
}
