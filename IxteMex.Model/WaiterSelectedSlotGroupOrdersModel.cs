/*
 * Exposes two read-only flags that say whether the currently selected waiter's selected slot group
 * has a neighbour after it or before it in that waiter's slot group list. A static tracker, set up
 * once in the static constructor, recomputes both flags whenever the waiter's slot groups or the
 * selected waiter's selected group change. Each instance starts that tracking in its constructor.
 * The waiter is never stored: every read goes through the global selected waiter.
 */
using System;
using System.Windows;

using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model {
	sealed internal class WaiterSelectedSlotGroupOrdersModel : DisposableModelBase<WaiterSelectedSlotGroupOrdersModel>,
		IWaiterSelectedSlotGroupOrdersModel {
		/// <summary>
		/// Shared by all instances; its dependency list is filled in the static constructor and
		/// each instance attaches to it in the instance constructor.
		/// </summary>
		private static readonly DependenciesTracker<WaiterSelectedSlotGroupOrdersModel> Tracker = new DependenciesTracker<WaiterSelectedSlotGroupOrdersModel>();
		private static readonly DependencyPropertyKey ShowGoToNextSlotGroupButtonPropertyKey = RegisterReadOnly(o => o.ShowGoToNextSlotGroupButton, default(Boolean));
		[UsedImplicitly]
		public static readonly DependencyProperty ShowGoToNextSlotGroupButtonProperty = ShowGoToNextSlotGroupButtonPropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey ShowGoToPreviousSlotGroupButtonPropertyKey = RegisterReadOnly(o => o.ShowGoToPreviousSlotGroupButton, default(Boolean));
		[UsedImplicitly]
		public static readonly DependencyProperty ShowGoToPreviousSlotGroupButtonProperty = ShowGoToPreviousSlotGroupButtonPropertyKey.DependencyProperty;

		static WaiterSelectedSlotGroupOrdersModel() {
			// Both flags watch the same two paths, so a change to either the slot group list or
			// the selected group updates both flags together.
			var waitersPath = ObjectPath.Create((WaiterSelectedSlotGroupOrdersModel a) => a.Waiter.SlotGroups);
			var selectedDockTabPath = ObjectPath
				.Create((WaiterSelectedSlotGroupOrdersModel _) => ModelFactory.AllWaiters.SelectedWaiter)
				.Combine(WaiterModel.SelectedGroupProperty);
			Tracker.AddDependency(ShowGoToNextSlotGroupButtonPropertyKey,
			                      o => o.CalcCanShowGoToNextSlotButton(),
			                      waitersPath,
			                      selectedDockTabPath);
			Tracker.AddDependency(ShowGoToPreviousSlotGroupButtonPropertyKey,
			                      o => o.CalcCanShowGoToPreviousSlotButton(),
			                      waitersPath,
			                      selectedDockTabPath);
		}

		public WaiterSelectedSlotGroupOrdersModel() {
			StartTracking(Tracker);
		}

		/// <summary>
		/// Position of the selected group in the list, compared with the last index: with three
		/// groups and the selection at index 2, 2 &lt; 2 gives false, and at index 1 it gives true.
		/// If IndexOf yields -1 for a group not in the list, the result is true whenever the list
		/// is non-empty.
		/// </summary>
		private bool CalcCanShowGoToNextSlotButton() {
			var selectedGroup = Waiter.SelectedGroup;
			return Waiter.SlotGroups.IndexOf(selectedGroup) < Waiter.SlotGroups.Count - 1;
		}

		/// <summary>
		/// True only from the second group on: at index 0 the result is false, as it is for a group
		/// not found, if IndexOf reports that as -1.
		/// </summary>
		private bool CalcCanShowGoToPreviousSlotButton() {
			var selectedGroup = Waiter.SelectedGroup;
			return Waiter.SlotGroups.IndexOf(selectedGroup) > 0;
		}

		/// <summary>
		/// Read fresh on each access, so all calculations follow whichever waiter is selected in
		/// the global waiters model at that moment.
		/// </summary>
		public IWaiterModel Waiter {
			get { return ModelFactory.AllWaiters.SelectedWaiter; }
		}

		public bool ShowGoToNextSlotGroupButton {
			get { return (bool)GetValue(ShowGoToNextSlotGroupButtonProperty); }
			private set { SetValue(ShowGoToNextSlotGroupButtonPropertyKey, value); }
		}

		public bool ShowGoToPreviousSlotGroupButton {
			get { return (bool)GetValue(ShowGoToPreviousSlotGroupButtonProperty); }
			private set { SetValue(ShowGoToPreviousSlotGroupButtonPropertyKey, value); }
		}
	}
}
