/*
 * Applies one batch of kitchen item changes to the group models kept in groupModels, then redraws
 * the columns of the affected orders. When nothing structural changed, every group only has its
 * adjacent-section items rebuilt. Otherwise the touched groups lose their adjacent items, then get
 * removals, additions and course changes, and get adjacent items back unless recall mode is on.
 * Each group call returns a disposable collected in one CompositeDisposable. That container is
 * disposed after empty groups are dropped and before UpdateColumns runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;

namespace IxteMex.Model.Kitchen
{
    internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel,
        IKitchenProductsByColumnsModel
    {
        #region Other

        private void OnKitchenProductsUpdated(KitchenOrderItemsChangesInfo e)
        {
            // Orders touched by this change; only live comments count, so a comment deletion alone
            // marks no order. Replaced by every grouped order when nothing was added, removed,
            // commented or moved between courses.
            var changedOrders = e.RemovedIndependentItems
                .Concat(e.AddedIndependentItems)
                .Concat(e.AddedDependentItems)
                .Concat(e.UpdatedComments
                    .Where(c => !c.Second.Deleted)
                    .Select(c => c.Second.Owner))
                .Concat(e.ItemsWithChangedCourses)
                .Select(oi => oi.Order)
                .ToHashSet();

            // Every disposable returned by a group operation is held here and disposed together
            // when the block exits, so column redrawing happens only after all of them are
            // released.
            using (var filteredOrderTransactons = new CompositeDisposable())
            {
                // No item came or went and no live comment or course changed, so grouping stays as it is; only
                // adjacent-section links are rebuilt, for every group, and every order's columns
                // are redrawn.
                if (e.AddedIndependentItems.IsEmpty() && e.RemovedIndependentItems.IsEmpty()
                    && !e.AddedDependentItems.Any() && !e.ItemsWithChangedCourses.Any()
                    && e.UpdatedComments.All(c => c.Second.Deleted))
                {
                    changedOrders = groupModels.Values.Select(g => g.Order).ToHashSet();
                    foreach (var kvp in groupModels)
                    {
                        // Rebuilding adjacency alone is enough here because no group gains or
                        // loses items.
                        UpdateAdjacentItemsByGroup(filteredOrderTransactons, kvp.Value);
                    }
                }
                else
                {
                    var removedItems = e.RemovedIndependentItems.ToList();
                    // When deleted products are shown and the whole order changed, deleted items
                    // are kept in their groups rather than removed. For example, removing two
                    // items of which one is Deleted removes only the other.
                    if (e.Reason == KitchenOrderItemsChangeReason.OrderChanged && AllKitchenProducts.IsShowDeletedProducts)
                    {
                        removedItems.RemoveAll(item => item.Deleted);
                    }

                    var itemsToRemove = removedItems.GroupBy(CreateFromKitchenItemsGroupKey).ToList();
                    var itemsToAdd = e.AddedIndependentItems.Concat(e.AddedDependentItems)
                        .Concat(e.UpdatedComments.Where(c => !c.Second.Deleted).Select(c => c.Second.Owner))
                        .GroupBy(CreateFromKitchenItemsGroupKey).ToList();
                    var itemsToChangeCourses = e.ItemsWithChangedCourses.GroupBy(CreateFromKitchenItemsGroupKey).ToList();

                    // Covers keys touched by any change plus every existing group of a changed
                    // order, so sibling groups of the same order also get their adjacency
                    // recalculated.
                    var allGroups = itemsToRemove
                        .Concat(itemsToAdd).Concat(itemsToChangeCourses)
                        .Select(i => i.Key)
                        .Concat(groupModels
                            .Where(group => changedOrders.Contains(group.Value.Order))
                            .Select(group => group.Key))
                        .Distinct().ToList();

                    // Resolving each key through GetExistingOrNewGroupModelFor also creates
                    // missing groups. This guarantees the later groupModels[...] indexers on these
                    // keys find an entry.
                    var adjacentItems = allGroups
                        .Select(GetExistingOrNewGroupModelFor)
                        .SelectMany(g => g.Items.WithSeparates().Where(x => x.IsFromAdjacentSection))
                        .Distinct().ToList();

                    // Adjacent items are detached before the real changes so that additions and
                    // removals operate on the group's own items only.
                    allGroups.ForEach(group =>
                    {
                        // Passes false here, unlike the true passed in UpdateAdjacentItemsByGroup.
                        filteredOrderTransactons.Add(GetExistingOrNewGroupModelFor(group).RemoveAdjacentMany(false));
                    });
                    adjacentItems.ForEach(item =>
                    {
                        item.UpdateAdjacentFlag(false);
                    });

                    itemsToRemove.ForEach(
                        group => filteredOrderTransactons.Add(groupModels[group.Key].RemoveMany(group)));
                    // Additions may target keys with no group yet, so the group is created on
                    // demand.
                    itemsToAdd.ForEach(
                        group => filteredOrderTransactons.Add(GetExistingOrNewGroupModelFor(group.Key).AddMany(group)));
                    itemsToChangeCourses.ForEach(
                        group => filteredOrderTransactons.Add(groupModels[group.Key].ChangeCourses()));

                    // In recall mode the groups are left without adjacent-section items after this
                    // update.
                    if (!AllKitchenProducts.IsRecallMode)
                    {
                        allGroups.ForEach(group => filteredOrderTransactons.Add(groupModels[group].AddAdjacentMany()));
                    }
                }

                //Удалим пустые группы
                groupModels.Where(pair => pair.Value.IsEmpty())
                    .Do(pair => pair.Value.Dispose())
                    .Select(pair => pair.Key)
                    .ToList()
                    .ForEach(key => groupModels.Remove(key));
            }

            // Receives either the orders named by the change or, in the no-structural-change case,
            // every order that still has a group.
            UpdateColumns(changedOrders);
        }

        private void UpdateAdjacentItemsByGroup(CompositeDisposable filteredOrderTransactons,
            KitchenItemsGroupModel group)
        {
            filteredOrderTransactons.Add(group.RemoveAdjacentMany(true));
            filteredOrderTransactons.Add(group.AddAdjacentMany());
        }

        /// <summary>
        /// Looks up the group for a key and, if absent, creates it and registers it in groupModels,
        /// so repeated calls with the same key return the same instance.
        /// </summary>
        private KitchenItemsGroupModel GetExistingOrNewGroupModelFor(TKitchenItemsGroupKey key)
        {
            if (groupModels.TryGetValue(key, out var value))
            {
                return value;
            }

            value = CreateKitchenItemsGroupModel(key);
            groupModels.Add(key, value);
            return value;
        }

        #endregion
    }
}
