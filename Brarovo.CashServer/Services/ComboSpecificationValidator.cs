/*
 * Checks whether an order combo's groups match a combo specification, comparing group ids taken
 * from the keys of the combo's OrderRootItemsByGroups. CanEditCombo compares them with
 * specification groups and lets groups marked SkipStep be absent from the combo. HasExactGroupSet
 * requires the two id sets to be identical. Both methods throw ArgumentNullException when an
 * argument is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services {
    public static class ComboSpecificationValidator {
        public static bool CanEditCombo(IOrderCombo combo, IReadOnlyCollection<ComboGroup> specificationGroups) {
            if (combo == null) {
                throw new ArgumentNullException(nameof(combo));
            }
            if (specificationGroups == null) {
                throw new ArgumentNullException(nameof(specificationGroups));
            }
            var comboGroupsFromGroupsItems = combo.OrderRootItemsByGroups.Keys.Select(k => k.GroupId).ToList();
            var specificationGroupsIds = specificationGroups.Select(g => g.Id).ToList();
            // The check runs both ways: every non-skipped specification group must be present in
            // the combo, and every combo group must belong to the specification, whether skipped
            // or not. Example: spec {A, B skipped} with combo {A} gives true; combo {A, C} gives
            // false because C is not in the spec; combo {B} gives false because A is missing.
            return specificationGroups.Where(g => !g.SkipStep).Select(g => g.Id).ToList().All(comboGroupsFromGroupsItems.Contains)
                && comboGroupsFromGroupsItems.All(specificationGroupsIds.Contains);
        }

        public static bool HasExactGroupSet(IOrderCombo combo, IEnumerable<Guid> comboGroups) {
            if (combo == null) {
                throw new ArgumentNullException(nameof(combo));
            }
            if (comboGroups == null) {
                throw new ArgumentNullException(nameof(comboGroups));
            }
            var orderComboGroups = new HashSet<Guid>(combo.OrderRootItemsByGroups.Keys.Select(k => k.GroupId));
            var specificationGroups = new HashSet<Guid>(comboGroups);
            // Both sides become HashSets, so duplicates and order are ignored: ids [A, A, B] match
            // a combo holding {B, A}.
            return orderComboGroups.SetEquals(specificationGroups);
        }
    }
}
