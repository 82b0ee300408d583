/*
 * Keeps a name-sorted set of waiter models in step with the server: users who have a personal
 * session and the CAN_HAVE_ORDERS permission, plus every user who owns a currently opened order. A
 * full rebuild runs in Update, triggered by last-user and personal-session changes, while buffered
 * user entity events and per-waiter opened-order counts add or drop single waiters. A selected
 * waiter is kept among the visible ones, the opened-order count and cash total are mirrored from
 * the opened orders collection, and a manage-orders mode is exposed with a derived IsNormalMode
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Models;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Model.TreeItems;

namespace IxteMex.Model
{
	internal sealed class AllWaitersModel : DisposableModelBase<AllWaitersModel>, IAllWaitersModel
	{
		#region Overloads for batch update

		/// <summary>
		/// A batch path is used only when more than this many waiters are added, so 5 or more, not
		/// 4.
		/// </summary>
		private const int MinimumWaiterToAddCountForBatchUpdate = 4;

		private const int MinimumWaiterToRemoveCountForBatchUpdate = 4;

		#endregion


		/// <summary>
		/// ModeChanged gets a no-op handler first, so ModePropertyChanged can invoke it without a
		/// null check when Mode is assigned at the end of the constructor.
		/// </summary>
		public AllWaitersModel()
		{
			ModeChanged = (a, b) => { };
			// Waiters are ordered by Name with current-culture, case-insensitive comparison, so
			// "anna" and "Anna" compare equal.
			Waiters = AddCollectionWithDisposableItems(new SortedEntityObservableSet<IWaiterModel>((x, y) => StringComparer.CurrentCultureIgnoreCase.Compare(x.Name, y.Name)));
			// VisibleWaiters holds only waiters whose IsVisible is true and is given
			// IsVisibleProperty to watch.
			VisibleWaiters = AddDisposable(ReadOnlyFilterCollection<IWaiterModel>.Create(Waiters, m => m.IsVisible, WaiterModel.IsVisibleProperty));
			Linear = GetLinearFrom(new WaiterTreeItem(this));

			var allOrdersModel = ModelFactory.AllOrders;
			allOrdersModel.CurrentOpenedOrders.CollectionChanged += OnOpenedOrdersCollectionChanged;
			// The handler is called once by hand so the count and cash totals reflect orders that
			// were already open before the subscription.
			OnOpenedOrdersCollectionChanged(allOrdersModel.CurrentOpenedOrders);

			// #101111: CurrentUser обновляется асинхронно, а актуальный заказ определяется в конструкторе CurrentOrder.
			AddDisposable(ModelFactory.ActiveSession.LastUserChanged.Where(_ => !IsDisposed).Subscribe(UpdateAndSetSelectedWaiter));

			// User change events are collected until ServerEntitiesUpdateFinished fires, empty
			// batches are dropped, and each batch is applied on the UI dispatcher unless the model
			// has been disposed.
			AddDisposable(ServerEntityChanged<IUser>.Observable.Buffer(() => ServerEntitiesUpdateFinished.Observable).Where(buffer => buffer.Count > 0).ObserveOn(UiDispatcher.DispatcherScheduler).Where(_ => !IsDisposed).Subscribe(buffer =>
				buffer.ForEach(e => UpdateUser(e.Entity, e.EventType))
			));

			Services.Users.PersonalSessionsChanged.ObserveOn(UiDispatcher.DispatcherScheduler).Where(_ => !IsDisposed).Subscribe(_ => Update());

			// Whenever a waiter's AllOpenedOrdersCount changes, HandleDeleted checks whether that
			// waiter should now leave the set.
			AddDisposable(CollectionItemsPathObservable<IWaiterModel>.Create(Waiters, WaiterModel.AllOpenedOrdersCountProperty).Subscribe(waiter => HandleDeleted((WaiterModel)waiter)));

			// Any change to the visible subset may hide the selected waiter, so the selection is
			// rechecked.
			AddDisposable(VisibleWaiters.CreateObservableForCollectionChanged().Subscribe(_ => HandleVisibilityChanged()));

			Mode = ManageOrdersMode.Normal;
		}

		public SortedEntityObservableSet<IWaiterModel> Waiters { get; }

		public ReadOnlyFilterCollection<IWaiterModel> VisibleWaiters { get; }

		public IReadOnlyObservableCollection<IWaiterItem> Linear { get; }

		public event EventHandler ModeChanged;


		private void ModePropertyChanged()
		{
			IsNormalMode = Mode == ManageOrdersMode.Normal;
			ModeChanged(this, EventArgs.Empty);
		}

		public void Update()
		{
			// #122482: при старте приложения CurrentUser может быть ещё не загружен, поэтому обработаем его отдельно.
			var oldSelectedWaiterId = SelectedWaiter?.Id ?? CurrentUser?.Id ?? Guid.Empty;
			// Candidates are session users allowed to have orders, united with the users of all
			// opened orders, keyed by user id.
			var waiterCandidates = Services.Users.GetAllPersonalSessionsUsers()
				.Where(user => user.Allowed(Permission.CAN_HAVE_ORDERS))
				.Union(ModelFactory.AllOrders.CurrentOpenedOrders.Select(o => o.Waiter.User))
				.ToDictionary(user => user.Id);

			// If fewer waiters were updated than exist, some current waiters are not candidates;
			// for example 6 waiters with 5 matched gives 5 < 6, so removal runs, while 6 of 6
			// skips it.
			if (ProcessWaitersToUpdate(waiterCandidates).Count < Waiters.Count)
			{
				ProcessWaitersToRemove(waiterCandidates);
			}

			ProcessWaitersToAdd(waiterCandidates.Values);
			// Selection falls back from the previous id (or the current user id) to the
			// current-user waiter, then to the first visible waiter, else null.
			SelectedWaiter = VisibleWaiters.FirstOrDefault(waiter => waiter.Id == oldSelectedWaiterId) ?? VisibleWaiters.FirstOrDefault(waiter => waiter.IsCurrentUser) ?? VisibleWaiters.FirstOrDefault();
			IsPayOnWaiterConfigured = Services.PayInOut.IsDebtServiceConfigured(true) == RemotePaymentState.Ok;
		}

		private void UpdateUser(IUser user, EntityEventType eventType)
		{
			// A user without a waiter gets one only if they qualify by session and permission or
			// own an opened order; otherwise the event is ignored.
			var waiter = (WaiterModel)Waiters.TryGetById(user.Id);
			if (waiter == null)
			{
				// Добавление отсутствующего официанта.
				if (IsUserWaiterWithOpenSession(user) || ModelFactory.AllOrders.CurrentOpenedOrders.Any(o => o.Waiter.Id == user.Id))
				{
					CreateWaiter(user);
				}
				return;
			}

			// An existing waiter is checked for removal before any refresh, so a removed and
			// disposed model is never updated.
			if (HandleDeleted(waiter))
			{
				return;
			}

			if (eventType == EntityEventType.Updated)
			{
				waiter.Update();
			}
		}

		private bool HandleDeleted(WaiterModel waiter)
		{
			// Returns true only after removing and disposing the waiter; it is kept while it has
			// opened orders or the user still has a qualifying session.
			if (waiter.AllOpenedOrdersCount > 0)
			{
				return false;
			}

			if (IsUserWaiterWithOpenSession(waiter.User))
			{
				return false;
			}

			Waiters.Remove(waiter);
			waiter.Dispose();
			return true;
		}

		/// <summary>
		/// Runs only when a selected waiter became invisible, then picks the first visible one or
		/// null.
		/// </summary>
		private void HandleVisibilityChanged()
		{
			if (SelectedWaiter == null || SelectedWaiter.IsVisible)
			{
				return;
			}

			SelectedWaiter = VisibleWaiters.FirstOrDefault();
		}

		private static bool IsUserWaiterWithOpenSession(IUser user)
		{
			return Services.Users.HasPersonalSession(user) && user.Allowed(Permission.CAN_HAVE_ORDERS);
		}

		private void ProcessWaitersToRemove(IDictionary<Guid, IUser> waiterCandidates)
		{
			// Уничтожить и удалить официантов, которых нет.
			var waitersToMakeInvisible = Waiters.Where(w => !waiterCandidates.ContainsKey(w.Id)).ToList();

			// Waiters are disposed before being taken out of the set, and removal uses RemoveRange
			// when more than the threshold leave.
			foreach (var waiter in waitersToMakeInvisible.Cast<WaiterModel>())
			{
				waiter.Dispose();
			}

			// #128724: Batch updates opimizarion.
			if (waitersToMakeInvisible.Count > MinimumWaiterToRemoveCountForBatchUpdate)
			{
				Waiters.RemoveRange(waitersToMakeInvisible);
			}
			else
			{
				waitersToMakeInvisible.ForEach(w => Waiters.Remove(w));
			}
		}

		/// <summary>
		/// The returned list is used by Update only for its count, compared with Waiters.Count.
		/// </summary>
		private List<IWaiterModel> ProcessWaitersToUpdate(IDictionary<Guid, IUser> waiterCandidates)
		{
			// Обновить тех, кто остался.
			var waitersToUpdate = Waiters.Where(w => waiterCandidates.ContainsKey(w.Id)).ToList();
			foreach (WaiterModel w in waitersToUpdate)
			{
				w.Update();
			}

			return waitersToUpdate;
		}

		private void ProcessWaitersToAdd(IEnumerable<IUser> waiterCandidates)
		{
			var waitersToAdd = waiterCandidates.Where(user => !Waiters.ContainsId(user.Id)).ToList();

			// #128724: Batch updates opimizarion.
			if (waitersToAdd.Count > MinimumWaiterToAddCountForBatchUpdate)
			{
				// More than the threshold of additions are made inside one transaction on the set.
				using (Waiters.InTransaction())
				{
					waitersToAdd.ForEach(user => { CreateWaiter(user); });
				}
			}
			else
			{
				waitersToAdd.ForEach(user => { CreateWaiter(user); });
			}
		}

		private WaiterModel CreateWaiter(IUser user)
		{
			// Update runs before Add, so the set receives the waiter with its state already
			// refreshed.
			var newWaiter = new WaiterModel(user);
			newWaiter.Update();
			Waiters.Add(newWaiter);
			return newWaiter;
		}

		private void UpdateAndSetSelectedWaiter(IUser currentUser)
		{
			Update();

			// A selection that already points at the current user is kept; otherwise the current
			// user's waiter is searched in all Waiters, not only visible ones, and selected if
			// found.
			if (SelectedWaiter?.IsCurrentUser == true)
			{
				return;
			}

			// Указать нового официанта. #88853. Изменяется на `null` в случае смены (из-за `IsVisible`).
			var waiter = Waiters.FirstOrDefault(m => m.IsCurrentUser);
			if (waiter != null)
			{
				SelectedWaiter = waiter;
			}
		}

		internal IWaiterModel GetById(Guid id)
		{
			// Guid.Empty maps to the shared NullWaiter; any other unknown id creates a waiter from
			// the server user without the session or permission check.
			if (id == Guid.Empty)
			{
				return ModelFactory.NullWaiter;
			}

			return Waiters.TryGetById(id) ?? CreateWaiter(Services.ServerEntities.Get<IUser>(id));
		}


		public static readonly DependencyProperty SelectedWaiterProperty = Register<IWaiterModel>(o => o.SelectedWaiter);

		public IWaiterModel SelectedWaiter
		{
			get { return (IWaiterModel)GetValue(SelectedWaiterProperty); }
			set { SetValue(SelectedWaiterProperty, value); }
		}


		private static readonly DependencyPropertyKey OpenedOrdersCountPropertyKey =
			RegisterReadOnly<int>(o => o.OpenedOrdersCount, 0);

		public static readonly DependencyProperty OpenedOrdersCountProperty = OpenedOrdersCountPropertyKey.DependencyProperty;

		public int OpenedOrdersCount
		{
			get { return (int)GetValue(OpenedOrdersCountProperty); }
			private set { SetValue(OpenedOrdersCountPropertyKey, value); }
		}


		private static readonly DependencyPropertyKey OpenedOrdersCashAmountPropertyKey =
			RegisterReadOnly<decimal>(o => o.OpenedOrdersCashAmount, default(decimal));

		public static readonly DependencyProperty OpenedOrdersCashAmountProperty = OpenedOrdersCashAmountPropertyKey.DependencyProperty;

		public decimal OpenedOrdersCashAmount
		{
			get { return (decimal)GetValue(OpenedOrdersCashAmountProperty); }
			private set { SetValue(OpenedOrdersCashAmountPropertyKey, value); }
		}

		private void OnOpenedOrdersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnOpenedOrdersCollectionChanged((IReadOnlyCollection<IOpenedOrderInfoModel>)sender);
		}

		private void OnOpenedOrdersCollectionChanged(IReadOnlyCollection<IOpenedOrderInfoModel> orderCollection)
		{
			// The count and the sum of each order's Sum are recomputed from the whole collection
			// on every change.
			OpenedOrdersCount = orderCollection.Count;
			OpenedOrdersCashAmount = orderCollection.Sum(o => o.Sum);
		}

		public void UpdatePosition(IWaiterModel waiter)
		{
			// Waiters not in the set are ignored; contained ones are repositioned in the sorted
			// order.
			if (Waiters.Contains(waiter))
			{
				Waiters.UpdatePosition(waiter);
			}
		}

		private static LinearTreeReadOnlyObservableCollection<IWaiterItem> GetLinearFrom(WaiterTreeItemBase root)
		{
			return new LinearTreeReadOnlyObservableCollection<IWaiterItem>(root);
		}


		/// <summary>
		/// Mode change callback refreshes IsNormalMode and then raises ModeChanged.
		/// </summary>
		private static void ModeChanged_UpdateCache(AllWaitersModel self, DpChangedEventArgs<ManageOrdersMode> e)
		{
			self.ModePropertyChanged();
		}


		public static readonly DependencyProperty ModeProperty = Register<ManageOrdersMode>(o => o.Mode,
			ModeChanged_UpdateCache);

		public ManageOrdersMode Mode
		{
			get { return (ManageOrdersMode)GetValue(ModeProperty); }
			set { SetValue(ModeProperty, value); }
		}


		/// <summary>
		/// Defaults to true, matching ManageOrdersMode.Normal.
		/// </summary>
		private static readonly DependencyPropertyKey IsNormalModePropertyKey = RegisterReadOnly<bool>(m => m.IsNormalMode, true);

		public static readonly DependencyProperty IsNormalModeProperty = IsNormalModePropertyKey.DependencyProperty;

		public bool IsNormalMode
		{
			get { return (bool)GetValue(IsNormalModeProperty); }
			private set { SetValue(IsNormalModePropertyKey, value); }
		}

		/// <summary>
		/// Set at the end of Update; true only when IsDebtServiceConfigured(true) returns
		/// RemotePaymentState.Ok.
		/// </summary>
		private static readonly DependencyPropertyKey IsPayOnWaiterConfiguredPropertyKey = RegisterReadOnly<bool>(o => o.IsPayOnWaiterConfigured);

		public static readonly DependencyProperty IsPayOnWaiterConfiguredProperty = IsPayOnWaiterConfiguredPropertyKey.DependencyProperty;

		public bool IsPayOnWaiterConfigured
		{
			get { return (bool)GetValue(IsPayOnWaiterConfiguredProperty); }
			private set { SetValue(IsPayOnWaiterConfiguredPropertyKey, value); }
		}


		public static readonly DependencyProperty IsTabsByWaiterActiveProperty = Register<bool>(o => o.IsTabsByWaiterActive);

		public bool IsTabsByWaiterActive
		{
			get { return (bool)GetValue(IsTabsByWaiterActiveProperty); }
			set { SetValue(IsTabsByWaiterActiveProperty, value); }
		}


		public static readonly DependencyProperty CanEditOrderWithFiscalizationErrorSettingProperty =
			Register<bool>(o => o.CanEditOrderWithFiscalizationErrorSetting);

		public bool CanEditOrderWithFiscalizationErrorSetting
		{
			get { return (bool)GetValue(CanEditOrderWithFiscalizationErrorSettingProperty); }
			set { SetValue(CanEditOrderWithFiscalizationErrorSettingProperty, value); }
		}
	}
}
