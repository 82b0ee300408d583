/*
 * Represents one numbered group of slots belonging to a waiter. It also exposes three read-only
 * dependency properties: whether it is the first group, whether it is the last, and its position
 * among the waiter's groups. The constructor checks its arguments, stores the waiter, number and
 * slots, then attaches the instance to a shared static tracker. From then on, whenever anything
 * along the path Waiter.SlotGroups changes, the tracker recomputes all three properties through
 * the static Calc methods.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using JetBrains.Annotations;

namespace IxteMex.Model
{
	/// <summary>
	/// The debugger shows the owning waiter's name rather than the group number.
	/// </summary>
	[DebuggerDisplay("{ToActionLogString()}")]
	internal sealed class SlotGroup : WaiterItem, ISlotGroup
	{
		public int Number { get; }

		[NotNull]
		public IReadOnlyCollection<IWaiterSlot> Slots { get; }

		public IWaiterModel Waiter { get; }

		public SlotGroup(IWaiterModel waiter, int number, IEnumerable<IWaiterSlot> slots)
		{
			if (waiter == null)
				throw new ArgumentNullException(nameof(waiter));
			if (slots == null)
				throw new ArgumentNullException(nameof(slots));
			Waiter = waiter;
			Number = number;
			// The slot sequence is enumerated once into a list, so a lazy query passed in is not
			// re-run later; the list goes through AddCollectionWithDisposableItems and its result
			// is exposed as Slots.
			Slots = AddCollectionWithDisposableItems(slots.ToList());
			// Tracking must start only after Waiter is assigned, because every tracked path begins
			// at Waiter.
			StartTracking(Tracker);
		}

		public string ToActionLogString()
		{
			// Uses only the waiter's name, so all groups of one waiter produce the same log
			// string.
			return Waiter.Name;
		}

		#region IWaiterItem

		/// <summary>
		/// A slot group is a leaf: it reports no children but still appears in the linear list.
		/// </summary>
		public override IReadOnlyList<IWaiterItem> Children
		{
			get { return Array.Empty<IWaiterItem>(); }
		}

		public override bool HasChildren => false;

		public override bool IncludeInLinearList => true;

		#endregion

		#region Additional properties

		#region IsFirst property

		public bool IsFirst
		{
			get { return (bool) GetValue(IsFirstProperty); }
		}

		private static readonly DependencyPropertyKey IsFirstPropertyKey =
			DependencyPropertyHelper<SlotGroup>.RegisterReadOnly<bool>(o => o.IsFirst);

		public static readonly DependencyProperty IsFirstProperty = IsFirstPropertyKey.DependencyProperty;

		#endregion

		#region IsLast property

		public bool IsLast
		{
			get { return (bool) GetValue(IsLastProperty); }
		}

		private static readonly DependencyPropertyKey IsLastPropertyKey =
			DependencyPropertyHelper<SlotGroup>.RegisterReadOnly<bool>(o => o.IsLast);

		public static readonly DependencyProperty IsLastProperty = IsLastPropertyKey.DependencyProperty;

		#endregion

		#region ItemIndex property

		public int ItemIndex
		{
			get { return (int) GetValue(ItemIndexProperty); }
		}

		private static readonly DependencyPropertyKey ItemIndexPropertyKey =
			DependencyPropertyHelper<SlotGroup>.RegisterReadOnly<int>(o => o.ItemIndex);

		public static readonly DependencyProperty ItemIndexProperty = ItemIndexPropertyKey.DependencyProperty;

		#endregion

		#endregion

		#region Static caches

		/// <summary>
		/// Shared by all instances: each read-only key is paired with its calculation and with the
		/// Waiter.SlotGroups path whose changes trigger a recompute.
		/// </summary>
		private static readonly DependenciesTracker<SlotGroup> Tracker =
			new DependenciesTracker<SlotGroup>()
				.AddDependency(IsFirstPropertyKey, CalcIsFirstItem, ObjectPath.Create<SlotGroup>(o => o.Waiter.SlotGroups))
				.AddDependency(IsLastPropertyKey, CalcIsLastItem, ObjectPath.Create<SlotGroup>(o => o.Waiter.SlotGroups))
				.AddDependency(ItemIndexPropertyKey, CalcSlotGroupIndex,
					ObjectPath.Create<SlotGroup>(o => o.Waiter.SlotGroups));

		/// <summary>
		/// An empty group list gives false rather than failing in First(); otherwise the result
		/// comes from Equals against the first element.
		/// </summary>
		private static bool CalcIsFirstItem(ISlotGroup model)
		{
			if (model.Waiter.SlotGroups.IsEmpty())
				return false;
			var slotGroup = model.Waiter.SlotGroups.First();
			return model.Equals(slotGroup);
		}

		/// <summary>
		/// Mirrors CalcIsFirstItem against the last element, so a waiter with a single group has
		/// that group marked both first and last.
		/// </summary>
		private static bool CalcIsLastItem(ISlotGroup model)
		{
			if (model.Waiter.SlotGroups.IsEmpty())
				return false;
			var slotGroup = model.Waiter.SlotGroups.Last();
			return model.Equals(slotGroup);
		}

		private static int CalcSlotGroupIndex(ISlotGroup model)
		{
			// The index is 1-based: a group at position 0 in SlotGroups gets ItemIndex 1.
			return model.Waiter.SlotGroups.IndexOf(model) + 1;
		}

		#endregion
	}
}
