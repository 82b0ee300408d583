/*
 * Tracks which group the local server belongs to and keeps that choice stable while the process
 * runs. Init subscribes to batched changes of groups, restaurant sections and points of sale. Each
 * batch recomputes the local group with CalculateCurrentGroup and folds the result into
 * cachedGroup, which Current, IsValid and ChangesObservable read. The first group found is kept: a
 * later different result only clears IsValid, and a return to the kept group sets it again.
 * Subscribers hear only about real changes of group or validity.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Config
{
    internal sealed class GroupSettingsService : IGroupSettingsService
    {
        /// <summary>
        /// Starts as the default struct, with no group and not valid; only the subscription in Init
        /// replaces it.
        /// </summary>
        private CachedGroup cachedGroup;
        private Subject<Unit> changesSubject;
        private IDisposable groupSettingsSubscription;

        public void Init()
        {
            changesSubject = new Subject<Unit>();
            // Init must run before ChangesObservable is read, because changesSubject is created
            // only here.
            groupSettingsSubscription = BatchServerEntityChanged.GetObservable<IGroup, IRestaurantSection, IPointOfSale>()
                .Select(_ => CalculateCurrentGroup())
                .Select(updatedGroup =>
                {
                    // While no group is known, any result is taken as is, including null.
                    if (cachedGroup.Group is null)
                    {
                        return updatedGroup;
                    }
                    if (updatedGroup == cachedGroup.Group)
                    {
                        return updatedGroup;
                    }
                    // A different group, or none, becomes null, so the next step keeps the held
                    // group but marks it invalid. Example: with group A held, a result of B gives
                    // CachedGroup(A, false), and a later result of A gives CachedGroup(A, true).
                    return default;
                })
                .Select(updatedGroup => new CachedGroup(updatedGroup ?? cachedGroup.Group, updatedGroup != null))
                .DistinctUntilChanged()
                .Subscribe(updatedCache =>
                {
                    // DistinctUntilChanged above compares with CachedGroup.Equals, so a batch that
                    // changes neither the group nor its validity never reaches this point and
                    // sends no signal.
                    cachedGroup = updatedCache;
                    changesSubject.OnNext(default);
                });
        }

        public void Dispose()
        {
            // Null before Init and after a first Dispose, so a repeated call does nothing.
            if (groupSettingsSubscription is null)
            {
                return;
            }

            groupSettingsSubscription.Dispose();
            groupSettingsSubscription = null;

            // Completing the subject tells current subscribers that no more changes will come.
            changesSubject.OnCompleted();
            changesSubject.Dispose();
        }

        /// <summary>
        /// Equality covers both fields, so a change in validity alone counts as a change.
        /// </summary>
        private struct CachedGroup : IEquatable<CachedGroup>
        {
            public readonly IGroup Group;
            public readonly bool IsValid;

            public CachedGroup(IGroup group, bool isValid)
            {
                Group = group;
                IsValid = isValid;
            }

            public bool Equals(CachedGroup other)
            {
                return Equals(Group, other.Group) && IsValid == other.IsValid;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }

                return obj is CachedGroup && Equals((CachedGroup)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    return ((Group != null ? Group.GetHashCode() : 0) * 397) ^ IsValid.GetHashCode();
                }
            }
        }

        /// <summary>
        /// Looks in three tiers and stops at the first that matches, taking the lowest Id in that
        /// tier. First come groups whose main terminal is local, then groups with a point of sale
        /// whose cash register is local. Returns null when nothing matches.
        /// </summary>
        private static IGroup CalculateCurrentGroup()
        {
            var togoGroup = ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<IGroup>(i => i.MainTerminal != null && i.MainTerminal.IsLocal())
                .OrderBy(group => group.Id)
                .FirstOrDefault();
            if (togoGroup != null)
            {
                return togoGroup;
            }

            var cashRegisterGroup = ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<IGroup>(g => g.PointsOfSale.Any(pos => pos.CashRegister.IsLocal()))
                .OrderBy(group => group.Id)
                .FirstOrDefault();
            if (cashRegisterGroup != null)
            {
                return cashRegisterGroup;
            }

            // Last tier: the group of any restaurant section that contains a local terminal.
            return ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<IRestaurantSection>(section => section.Terminals.Any(terminal => terminal.IsLocal()))
                .Select(section => section.Group)
                .OrderBy(group => group.Id)
                .FirstOrDefault();
        }

        public IGroup Current
        {
            get
            {
                var group = cachedGroup.Group;
                // Null only until a first group is found, because once a group is held the
                // pipeline in Init always keeps a non-null group.
                if (group is null)
                {
                    throw new InvalidOperationException("Current group is undetermined.");
                }

                return group;
            }
        }

        /// <summary>
        /// False before any group is found, and also while the recomputed group differs from the
        /// held one.
        /// </summary>
        public bool IsValid => cachedGroup.IsValid;

        public IObservable<Unit> ChangesObservable => changesSubject;
    }
}
