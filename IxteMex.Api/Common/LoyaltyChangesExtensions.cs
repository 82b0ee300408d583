/*
 * Filters a stream of (id, LoyaltyResult) pairs so a pair passes only when its result differs from
 * the last one passed for the same id. LoyaltyResultComparer decides equality. It compares
 * coupons, operations and manual conditions by sorting both sides and pairing elements, and it
 * matches programs by ProgramId. Each subscription to the filtered stream keeps its own map of
 * last results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Common
{
    internal static class LoyaltyResultComparer
    {
        public static bool AreEqual(LoyaltyResult x, LoyaltyResult y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                return false;

            return CouponsEqual(x.Coupons, y.Coupons)
                   && ProgramsEqual(x.Programs, y.Programs);
        }

        private static bool CouponsEqual(IReadOnlyCollection<Coupon> x, IReadOnlyCollection<Coupon> y)
        {
            // The count check is required because Zip stops at the shorter sequence and would
            // otherwise accept a prefix. Applied is compared but is not a sort key.
            if (x.Count != y.Count)
                return false;
            
            return
                x.OrderBy(c => c.Number).ThenBy(c => c.Series).ThenBy(c => c.BindingResult)
                    .Zip(y.OrderBy(c => c.Number).ThenBy(c => c.Series).ThenBy(c => c.BindingResult), (a, b) =>
                        (a.Number == b.Number) && (a.Series == b.Series) && (a.Applied == b.Applied)
                        && (a.BindingResult == b.BindingResult))
                    .All(equal => equal);
        }

        private static bool ProgramsEqual(IReadOnlyCollection<LoyaltyProgram> x, IReadOnlyCollection<LoyaltyProgram> y)
        {
            if (x.Count != y.Count)
                return false;

            // A duplicate ProgramId in y makes ToDictionary throw. Matching by id makes program
            // order irrelevant.
            var programsFromY = y.ToDictionary(p => p.ProgramId);
            foreach (var programFromX in x)
                if (!programsFromY.TryGetValue(programFromX.ProgramId, out var programFromY) || !ProgramEqual(programFromX, programFromY))
                    return false;
            return true;
        }

        private static bool ProgramEqual(LoyaltyProgram x, LoyaltyProgram y)
        {
            // The combo, free product and upsale collections are compared through SetEqual.
            return x.ProgramId == y.ProgramId
                   && x.NeedActivateCertificate == y.NeedActivateCertificate
                   && OperationsEqual(x.OperationsByOrderItems, y.OperationsByOrderItems)
                   && ManualConditionsEqual(x.ManualConditions, y.ManualConditions)
                   && x.AvailableCombos.SetEqual(y.AvailableCombos)
                   && x.FreeProducts.SetEqual(y.FreeProducts)
                   && x.Upsales.SetEqual(y.Upsales);
        }

        /// <summary>
        /// Sorting by item id, discount sum and amount lets operations listed in different orders
        /// compare equal.
        /// </summary>
        private static bool OperationsEqual(IReadOnlyCollection<LoyaltyOperationForOrderItem> x, IReadOnlyCollection<LoyaltyOperationForOrderItem> y)
        {
            if (x.Count != y.Count)
                return false;

            return
                x.OrderBy(o => o.OrderItemId).ThenBy(o => o.DiscountSum).ThenBy(o => o.Amount)
                    .Zip(y.OrderBy(o => o.OrderItemId).ThenBy(o => o.DiscountSum).ThenBy(o => o.Amount), (a, b) =>
                        (a.OrderItemId == b.OrderItemId) && (a.DiscountSum == b.DiscountSum) && (a.Amount == b.Amount))
                    .All(equal => equal);
        }

        /// <summary>
        /// Only Id is sorted on. The activation and discount flags are then compared pair by pair.
        /// </summary>
        private static bool ManualConditionsEqual(IReadOnlyCollection<ManualCondition> x, IReadOnlyCollection<ManualCondition> y)
        {
            if (x.Count != y.Count)
                return false;

            return
                x.OrderBy(m => m.Id).Zip(y.OrderBy(m => m.Id), (a, b) =>
                        (a.Id == b.Id) && (a.IsActivated == b.IsActivated)
                        && (a.IsDynamicDiscount == b.IsDynamicDiscount)
                        && (a.IsApplicableOnCashierScreen == b.IsApplicableOnCashierScreen))
                    .All(equal => equal);
        }
    }

    internal static class LoyaltyChangesExtensions
    {
        public static IObservable<Pair<Guid, LoyaltyResult>> WhereLoyaltyChanged(
            this IObservable<Pair<Guid, LoyaltyResult>> source)
        {
            // The dictionary is created per subscriber inside Create and locked because the source
            // may call concurrently. OnNext runs outside the lock. The first result for an id
            // always passes. An equal result is dropped and leaves the earlier stored one in
            // place, so for example (A, r1) then an equal (A, r1') emits only the first. Errors
            // and completion pass straight through.
            return Observable.Create<Pair<Guid, LoyaltyResult>>(observer =>
            {
                var lastResults = new Dictionary<Guid, LoyaltyResult>();
                return
                    source.Subscribe(
                        pair =>
                        {
                            bool loyaltyChanged;
                            lock (lastResults)
                            {
                                loyaltyChanged = !lastResults.TryGetValue(pair.First, out var lastResult)
                                    || !LoyaltyResultComparer.AreEqual(lastResult, pair.Second);

                                if (loyaltyChanged)
                                    lastResults[pair.First] = pair.Second;
                            }
                            
                            if (loyaltyChanged)
                                observer.OnNext(pair);
                        }, observer.OnError, observer.OnCompleted);
            });
        }
    }
}
