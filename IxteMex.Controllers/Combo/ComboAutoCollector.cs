/*
 * Adds the combos that the BraratroCard51 service picks as the best fit for an existing order,
 * taking the products already in it into account. TryCollect first checks service availability and
 * the order kind. GetOptimalCombos then flattens the service's per-program results into a list.
 * Each entry gets a new combo builder for the first guest, priced through UpdateComboSumSync and
 * GetComboPrice, and merged with the order's existing items by
 * ComboOperationsController.ApplyDiff. The resulting order is written back into orderBuilder, and
 * the discount cache is refreshed once after all combos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;

#nullable enable

namespace IxteMex.Controllers.Combo
{
    public sealed class ComboAutoCollector
    {
        /// <summary>
        /// Resolved from the shared singleton on every access rather than injected, so all calls go
        /// to whatever ServiceFactory.Instance currently holds.
        /// </summary>
        public IServiceFactory Services => ServiceFactory.Instance;
        private readonly IBaseOrderBuilder orderBuilder;
        private readonly ILockedObjectsToken token;
        /// <summary>
        /// Optional; passed unchanged into every CreateComboByPromptParams built here, and null is
        /// a valid value.
        /// </summary>
        private readonly IPriceListDocument? selectedPriceListDocumentBySchedule;
        private readonly bool useBasePriceListDocument;

        public ComboAutoCollector(
            IBaseOrderBuilder orderBuilder,
            ILockedObjectsToken token,
            bool useBasePriceListDocument = false,
            IPriceListDocument? selectedPriceListDocumentBySchedule = null)
        {
            // Only the builder and the token are required; the price-list flag and document have
            // defaults.
            if (orderBuilder is null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (token is null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            this.orderBuilder = orderBuilder;
            this.selectedPriceListDocumentBySchedule = selectedPriceListDocumentBySchedule;
            this.token = token;
            this.useBasePriceListDocument = useBasePriceListDocument;
        }


        /// <summary>
        /// Для заказа orderBuilder пытается найти оптимальную комбинацию комбо с учетом продуктов, уже добавленных в заказ,
        /// и добавить комбо, определяемые этой комбинацией, в битый заказ.
        /// Если комбинацию получить нельзя, не делает ничего.
        /// </summary>
        public IBaseOrderBuilder? TryCollect()
        {
            // A null result means the order was left untouched; the builder itself is returned
            // only after combos were applied.
            if (!Services.BraratroCard51.IsAvailable)
                return null;

            // BraratroCard51UIBootstrapper.OnLevyBonusApplied использует этот метод только 
            // для того, чтобы проверить, есть ли в заказе комбо, и запустить пересчет в случае их наличия.
            if (orderBuilder is IDeliveryOrderBuilder)
                return null;

            var optimalCombos = GetOptimalCombos();
            // With no optimal combos, the discount cache is not refreshed either.
            if (optimalCombos.IsEmpty())
            {
                return null;
            }

            foreach (var optimalCombo in optimalCombos)
            {
                // Every combo goes to the first guest; First() throws if the order has no guests.
                var guestId = orderBuilder.Guests.First().Id;
                // One combo builder per entry of the optimal combination, so a combo that appears
                // twice in it is added twice.
                var comboBuilder = Services.Orders.GetNewCombo(
                    optimalCombo.AvailableCombo.SpecificationId,
                    optimalCombo.ProgramId,
                    optimalCombo.ComboSpecification.Name,
                    1, 0, guestId, default, null, false);
                // The order snapshot is taken inside the loop, so each combo sees the order as
                // updated by the previous CollectCombo call.
                var createParams = new CreateComboByPromptParams(
                    optimalCombo.AvailableCombo,
                    optimalCombo.ComboSpecification,
                    optimalCombo.ProgramId,
                    orderBuilder.ToBaseOrder(),
                    selectedPriceListDocumentBySchedule,
                    useBasePriceListDocument,
                    guestId,
                    null);
                CollectCombo(comboBuilder, createParams, optimalCombo.AvailableCombo, optimalCombo.ComboSpecification,
                    optimalCombo.ProgramId, token);
            }

            // Blocks on the asynchronous update and runs once, after every combo has been merged.
            Services.BraratroCard51DiscountsCaching.UpdateOrder(orderBuilder).GetAwaiter().GetResult();

            return orderBuilder;
        }

        /// <summary>
        /// Pairs a chosen combo with its matching specification and the id of the program that
        /// produced it.
        /// </summary>
        private sealed class OptimalCombo
        {
            public AvailableCombo AvailableCombo { get; }
            public ComboSpecification ComboSpecification { get; }
            public Guid ProgramId { get; }

            public OptimalCombo(
                AvailableCombo availableCombo,
                ComboSpecification comboSpecification,
                Guid programId)
            {
                AvailableCombo = availableCombo;
                ComboSpecification = comboSpecification;
                ProgramId = programId;
            }
        }

        private List<OptimalCombo> GetOptimalCombos()
        {
            // Results are grouped per program; each group carries its chosen combination and the
            // specifications it refers to.
            var optimalCombos = Services.BraratroCard51.GetOptimalCombos(orderBuilder);
            var result = new List<OptimalCombo>();
            foreach (var optimalCombosResult in optimalCombos.ProgramResults)
            {
                var programId = optimalCombosResult.ProgramId;
                foreach (var combo in optimalCombosResult.OptimalCombosCombination)
                {
                    // Single throws when no specification, or more than one, has a SourceActionId
                    // equal to the combo's SpecificationId.
                    var comboSpecification = optimalCombosResult.Combos.Single(s => s.SourceActionId == combo.SpecificationId);
                    result.Add(new OptimalCombo(combo, comboSpecification, programId));
                }
            }

            return result;
        }

        /// <summary>
        /// The existing items are read before the price is set and before ApplyDiff, so the diff is
        /// computed against the order as it was before this combo.
        /// </summary>
        private void CollectCombo(
            IOrderComboBuilder comboBuilder,
            CreateComboByPromptParams createParams,
            AvailableCombo availableCombo,
            ComboSpecification comboSpecification,
            Guid programId,
            ILockedObjectsToken token)
        {
            if (availableCombo is null)
            {
                throw new ArgumentNullException(nameof(availableCombo));
            }

            if (comboSpecification is null)
            {
                throw new ArgumentNullException(nameof(comboSpecification));
            }

            if (token is null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            var existingOrderItemsByGroups = ComboOperationsController.GetExistingOrderItemsByGroups(createParams);
            UpdateComboSumSync(comboBuilder, availableCombo, comboSpecification, programId);
            var result = ComboOperationsController.ApplyDiff(
                comboBuilder,
                createParams,
                existingOrderItemsByGroups);
            // The second element of ApplyDiff's result is the order that then replaces
            // orderBuilder's content.
            Services.Orders.SyncRmsComboItemsPredefinedPrice(result.Second);
            orderBuilder.Update(result.Second.ToBaseOrder());
        }

        private void UpdateComboSumSync(
            IOrderComboBuilder comboBuilder,
            AvailableCombo availableCombo,
            ComboSpecification comboSpecification,
            Guid programId)
        {
            if (comboBuilder is null)
            {
                throw new ArgumentNullException(nameof(comboBuilder));
            }

            // иногда в цене комбо может попасть Null, поэтому подстрахуемся при обновлении
            var updateComboPriceResult = GetComboPrice(availableCombo, comboSpecification, programId, comboBuilder.Size?.Name);
            if (updateComboPriceResult.HasValue)
            {
                comboBuilder.Price = updateComboPriceResult.Value;
            }
        }

        /// <summary>
        /// Builds its own parameters from the current order, mirroring those in TryCollect, so the
        /// price reflects the items already present. size is null when the combo builder has no
        /// size.
        /// </summary>
        private decimal? GetComboPrice(
            AvailableCombo availableCombo,
            ComboSpecification comboSpecification,
            Guid programId,
            string? size)
        {
            var createParams = new CreateComboByPromptParams(
                availableCombo,
                comboSpecification,
                programId,
                orderBuilder.ToBaseOrder(),
                selectedPriceListDocumentBySchedule,
                useBasePriceListDocument,
                orderBuilder.Guests.First().Id,
                null);
            // Each existing group contributes its group id and its proposed combo item as pricing
            // input.
            var groupItems = ComboOperationsController.GetExistingOrderItemsByGroups(createParams)
                .Select(g => new ComboGroupPricingInfo(g.GroupIdAndName.GroupId, g.NewComboItem)).ToArray();

            // Waits synchronously for the service's price check; the result's Price may be null.
            var result = Services.BraratroCard51.CheckAndGetComboPrice(createParams.ComboSpecification.SourceActionId,
                groupItems, createParams.Order, false, size).GetAwaiter().GetResult();
            return result.Price;
        }
    }
}
