/*
 * Keeps an in-memory copy of the stored employee schedule, grouped by user and sorted, so it can
 * answer which roles a user may act in at a given moment. Init fills the copy from the stored
 * singleton Schedule, if one exists. Update compares incoming items with the copy and, only when
 * they differ, converts and saves the schedule, rebuilds the copy and raises ScheduleChanged.
 * Every read and rebuild of the copy happens under the same lock object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.EmployeesSchedule;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Common.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System.Reactive.Subjects;
using System.Reactive;

namespace Brarovo.CashServer.Services
{
	internal sealed class EmployeesScheduleService : ServiceBase, IEmployeesScheduleService, IInitable
	{
		private IEntitiesManager entitiesManager;

		/// <summary>
		/// Guards sortedScheduleItemsByUser, which Update replaces as a whole while
		/// GetAvailableScheduleRolesFor may be reading it.
		/// </summary>
		private readonly object gate;

		/// <summary>
		/// Each list is ordered by From, then To, then role id, as built in UpdateScheduleItems;
		/// both the lookup and the change check depend on that order.
		/// </summary>
		private IDictionary<IUser, List<ScheduleItem>> sortedScheduleItemsByUser;

		private readonly Subject<Unit> scheduleChanged;

		public IObservable<Unit> ScheduleChanged => scheduleChanged;

		public EmployeesScheduleService(IEntitiesManager entitiesManager, IServiceProvider serviceProvider) : base(serviceProvider, null)
		{
			this.entitiesManager = entitiesManager;
			gate = new object();
			sortedScheduleItemsByUser = new Dictionary<IUser, List<ScheduleItem>>();
			scheduleChanged = new Subject<Unit>();
		}

		public void Init()
		{
			lock (gate)
			{
				Schedule schedule = entitiesManager.FrontEntities.TryGetSingleton<Schedule>();
				if (schedule != null)
				{
					UpdateScheduleItems(schedule);
				}
			}
		}

		public HashSet<IRole> GetAvailableScheduleRolesFor(IUser user, DateTime time)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			lock (gate)
			{
				Maybe<List<ScheduleItem>> maybe = sortedScheduleItemsByUser.TryGetValue(user);
				if (maybe.IsEmpty)
				{
					return new HashSet<IRole>();
				}
				// Because each list is sorted by From, TakeWhile stops at the first item that
				// starts after the given time. For example, with items starting at 08:00, 12:00
				// and 18:00 and a time of 13:00, only the first two are checked with Includes. A
				// null item role falls back to the user's MainRole, and if both are null the item
				// gives no role.
				return (from scheduleItem in maybe.Value.TakeWhile((ScheduleItem scheduleItem) => scheduleItem.From <= time)
					where scheduleItem.Includes(time)
					select scheduleItem.Role ?? user.MainRole into role
					where role != null
					select role).ToHashSetImplicit();
			}
		}

		public void Update(ICollection<EmployeeScheduleItem> scheduleItems)
		{
			if (scheduleItems == null)
			{
				throw new ArgumentNullException("scheduleItems");
			}
			lock (gate)
			{
				// Skips the save and the notification when the incoming items match what is
				// already cached.
				if (!IsScheduleChanged(scheduleItems))
				{
					return;
				}
				Schedule schedule = entitiesManager.FrontEntities.TryGetSingleton<Schedule>() ?? new Schedule();
				schedule.ConvertFrom(scheduleItems);
				schedule.Save();
				UpdateScheduleItems(schedule);
			}
			// Raised outside the lock, so subscribers never run while the lock is held.
			scheduleChanged.OnNext(Unit.Default);
		}

		private bool IsScheduleChanged(ICollection<EmployeeScheduleItem> newScheduleItems)
		{
			// Cheap checks come first: total item count, then number of users, then the set of
			// user ids.
			if (newScheduleItems.Count != sortedScheduleItemsByUser.Sum((KeyValuePair<IUser, List<ScheduleItem>> kvp) => kvp.Value.Count))
			{
				return true;
			}
			Dictionary<Guid, IGrouping<Guid, EmployeeScheduleItem>> newScheduleItemsGroupedByUserId = (from si in newScheduleItems
				group si by si.Employee.Id).ToDictionary((IGrouping<Guid, EmployeeScheduleItem> group) => group.Key);
			if (newScheduleItemsGroupedByUserId.Count != sortedScheduleItemsByUser.Count)
			{
				return true;
			}
			if (!newScheduleItemsGroupedByUserId.Keys.SetEqual(sortedScheduleItemsByUser.Keys.Select((IUser user) => user.Id)))
			{
				return true;
			}
			foreach (KeyValuePair<IUser, List<ScheduleItem>> kvp2 in sortedScheduleItemsByUser)
			{
				Guid guid = kvp2.Key.Id;
				List<ScheduleItem> value = kvp2.Value;
				// The indexer cannot miss here because the key sets were checked as equal just
				// above.
				IGrouping<Guid, EmployeeScheduleItem> grouping = newScheduleItemsGroupedByUserId[guid];
				if (grouping.Count() != value.Count)
				{
					return true;
				}
				// Uses the same ordering keys as UpdateScheduleItems, so Zip pairs items that
				// should match one to one.
				IOrderedEnumerable<EmployeeScheduleItem> orderedEnumerable = from si in grouping
					orderby si.DateFrom.GetValueOrFakeDefault() , si.DateTo.GetValueOrFakeDefault() , si.Role?.Id ?? Guid.Empty
					select si;
				Func<EmployeeScheduleItem, ScheduleItem, bool> predicate = delegate(EmployeeScheduleItem newItem, ScheduleItem oldItem)
				{
					if (newItem.DateFrom.GetValueOrFakeDefault() != oldItem.From || newItem.DateTo.GetValueOrFakeDefault() != oldItem.To)
					{
						return false;
					}
					// Two items match only when both roles are null or both have the same id.
					return ((newItem.Role != null) ? (oldItem.Role != null && newItem.Role.Id == oldItem.Role.Id) : (oldItem.Role == null)) ? true : false;
				};
				if (orderedEnumerable.Zip(value, predicate).Any((bool isEqual) => !isEqual))
				{
					return true;
				}
			}
			return false;
		}

		private void UpdateScheduleItems(Schedule schedule)
		{
			// Replaces the whole dictionary instead of editing it in place.
			sortedScheduleItemsByUser = (from si in schedule.ScheduleItems
				group si by si.User).ToDictionary((IGrouping<Brarovo.CashServer.Data.User, ScheduleItem> group) => (IUser)group.Key, (IGrouping<Brarovo.CashServer.Data.User, ScheduleItem> group) => (from si in @group
				orderby si.From, si.To, si.Role?.Id ?? Guid.Empty
				select si).ToList());
		}
	}
}
