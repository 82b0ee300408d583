/*
 * Tracks who is signed in on the local terminal. It exposes read-only dependency properties for
 * that user, their waiter team, the user whose session data was last refreshed, whether a personal
 * session is open, and derived "can view" flags. The constructor turns the active-session event
 * into a shared observable, and each new user is handed to OnActiveSessionChange. That method
 * swaps the per-user subscriptions and calls UpdateLastUser. UpdateLastUser refills
 * CurrentUserPermissions, which the static tracker watches, together with group settings and
 * IsPersonalSessionOpened, to recompute the flags. Handlers that touch state are moved to the UI
 * dispatcher scheduler first.
 */
namespace IxteMex.Model
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Reactive.Concurrency;
	using System.Reactive.Disposables;
	using System.Reactive.Linq;
	using System.Reactive.Subjects;
	using System.Windows;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Core;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.CashServer.Services.Notification;
	using Common.Ui.Core.Collections;
	using Common.Ui.MvcFramework.ModelInterfaces;
	using Common.Ui.DependencyTracking;
	using Brarovo.Data;
	using Brarovo.Framework;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using IObservable = System.IObservable<Brarovo.CashServer.Services.Data.IUser>;

	#region Сессия

	sealed class SessionModel : Common.Ui.MvcFramework.DisposableModelBase<SessionModel>, ISessionModel
	{
		#region Tracker

		static readonly DependenciesTracker<SessionModel> Tracker;

		static SessionModel()
		{
			// The lambda ignores the instance because ModelFactory.GroupSettings is shared.
			// Combining it with Routine means that replacing the settings object, or changing its
			// Routine, both trigger recalculation.
			var groupSettingsPath = ObjectPath.Create<SessionModel>(_ => ModelFactory.GroupSettings);
			var permissionsPath = ObjectPath.Create<SessionModel>(sessionModel => sessionModel.CurrentUserPermissions);
			var routinePath = groupSettingsPath.Combine(GroupSettingsModel.RoutineProperty);

			// Each entry ties a read-only key to its calculation method and to the paths whose
			// changes rerun it. For example, CanViewClosedOrderSums is recomputed only when the
			// permissions collection changes.
			Tracker = new DependenciesTracker<SessionModel>()
				.AddDependency(CanViewDeliveryPropertyKey, CalcCanViewDeliveries, permissionsPath, routinePath)
				.AddDependency(CanViewGoToOrdersListPropertyKey, CalcCanViewGoToOrdersList, permissionsPath, routinePath, IsPersonalSessionOpenedProperty)
				.AddDependency(CanViewGoToCurrentOrderPropertyKey, CalcCanViewGoToCurrentOrder, permissionsPath, routinePath, IsPersonalSessionOpenedProperty)
				.AddDependency(CanViewTabsByWaiterPropertyKey, CalcCanViewTabsByWaiter, permissionsPath, routinePath, groupSettingsPath.Combine(GroupSettingsModel.IsTabModeProperty), IsPersonalSessionOpenedProperty)
				.AddDependency(CanViewClosedOrderSumsPropertyKey, CalcCanViewClosedOrdersSums, permissionsPath);
		}

		#endregion

		#region Delivery permissions

		/// <summary>
		/// The delivery screen is allowed when the user holds at least one of these, and the
		/// delivery license is on.
		/// </summary>
		private static readonly Permission[] OpenDeliveryScreenSet = new Permission[]
		{
			Permission.CAN_EDIT_DELIVERY, Permission.CAN_APPROVE_DELIVERY, Permission.CAN_CLOSE_DELIVERY, Permission.DELIVERY_CANCEL_DELIVERY_ORDER, Permission.CAN_SET_ACTUAL_DELIVERY_TIME
		};
		
		#endregion

		#region Orders permissions

		/// <summary>
		/// Any one of these is enough for the orders list, and for tabs-by-waiter outside the
		/// TableService routine.
		/// </summary>
		private static readonly Permission[] OpenOrdersScreenSet = new Permission[]
		{
			Permission.CAN_AUTH_PAYMENT, Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES
		};
		
		#endregion

		#region Поля для уведомления об измененности прав и пользователя

		/// <summary>
		/// Emits the user at the end of each UpdateLastUser, after permissions and the waiter model
		/// are refreshed. It is disposed with the model.
		/// </summary>
		private readonly Subject<IUser> lastUserChanged;
		/// <summary>
		/// Groups the three per-user subscriptions made in OnActiveSessionChange. It is replaced on
		/// every user switch and disposed in DisposeCore, because it is not registered through
		/// AddDisposable.
		/// </summary>
		private IDisposable usersAndRolesSubscription;
		
		#endregion
		
		#region Свойства пользователя и прав на контроллер

		public IObservable CurrentUserChanged { get; }
		
		public IObservable LastUserChanged => lastUserChanged;

		/// <summary>
		/// Rebuilt as a whole in UpdateLastUser from the permissions the current user is allowed.
		/// The tracker watches it.
		/// </summary>
		public ObservableCollectionEx<Permission> CurrentUserPermissions { get; } = new ObservableCollectionEx<Permission>();
		
		#endregion

		#region Кэширование

		/// <summary>
		/// Локальное кэширование текущего пользователя.
		/// </summary>
		private IUser _currentUser_cached;
		
		/// <summary>
		/// Локальное кэширование текущего waiter team.
		/// </summary>
		private IWaiterTeam _currentUserWaiterTeam_cached;
		
		/// <summary>
		/// Локальное кэширование последнего пользователя, сменившего сессию на контроллере.
		/// </summary>
		private IUser _lastUser_cached;
		
		#endregion
		
		public SessionModel()
		{
			lastUserChanged = AddDisposable(new Subject<IUser>());
			
			// Each ActiveSessionChanged raise is rewrapped so the payload is the new session's
			// user, or null when there is no session. DistinctUntilChanged drops repeats. Publish
			// with RefCount shares one event handler among all subscribers and detaches it when
			// the last one leaves.
			CurrentUserChanged = Observable.FromEventPattern<EventHandler, EventArgs<IUser>>(
				handler => (sender, args) => handler(sender, new EventArgs<IUser>(Services.CurrentUser.ActiveSession?.User)),
				handler => Services.CurrentUser.ActiveSessionChanged += handler,
				handler => Services.CurrentUser.ActiveSessionChanged -= handler)
				.Select( e => e.EventArgs.Value)
				.DistinctUntilChanged()
				.Publish()
				.RefCount();
			
			// A batch change to waiter team assignments re-reads the current user's team.
			SubscribeOnBatchServerEntityChange<IWaiterTeamAssignments>(UpdateCurrentWaiterTeam);

			// Only ever switches the flag from false to true, when a batch reports a session
			// opened for the current user. Resetting the flag happens in OnActiveSessionChange.
			var personalSessionStartedEvents = Services.Users.PersonalSessionsChanged
				.ObserveOn(UiDispatcher.DispatcherScheduler)
				.Where(x => !IsPersonalSessionOpened &&
				            CurrentUser != null &&
				            x.ContainsSessionOpenFor(CurrentUser));

			AddDisposable(CurrentUserChanged.Subscribe(OnActiveSessionChange));
			AddDisposable(personalSessionStartedEvents.Subscribe(_ => IsPersonalSessionOpened = true));

			// Tracking starts last, so the first calculation sees the initialised collections and
			// subscriptions.
			StartTracking(Tracker);
		}
		
		#region Кэширование текущего пользователя и waiter team
		
		/// <summary>
		/// Метод, вызываемый при смене <see cref="SessionModel.CurrentUser"/>. Устанавливает
		/// кэш значению нового текущего пользователя.
		/// </summary>
		private static void CurrentUserChanged_UpdateCache(SessionModel self, DpChangedEventArgs<IUser> e)
		{
			// The getter reads this field rather than GetValue, so the field must be written only
			// through this change callback to stay in step with the property.
			self._currentUser_cached = e.NewValue;
		}
		
		/// <summary>
		/// Метод, вызываемый при смене <see cref="SessionModel.CurrentUserWaiterTeam"/>. Устанавливает
		/// кэш значению нового текущего waiter team.
		/// </summary>
		private static void CurrentUserWaiterTeamChanged_UpdateCache(SessionModel self, DpChangedEventArgs<IWaiterTeam> e)
		{
			self._currentUserWaiterTeam_cached = e.NewValue;
		}
		
		/// <summary>
		/// Метод, вызываемый при смене <see cref="SessionModel.LastUser"/>. Устанавливает
		/// кэш значению последнего пользователя, сменившего сессию на контроллере.
		/// </summary>
		private static void LastUserChanged_UpdateCache(SessionModel self, DpChangedEventArgs<IUser> e)
		{
			self._lastUser_cached = e.NewValue;
		}
		
		#region CurrentUser
		private static readonly DependencyPropertyKey CurrentUserPropertyKey = RegisterReadOnly<IUser>(o => o.CurrentUser, CurrentUserChanged_UpdateCache);
		public static readonly DependencyProperty CurrentUserProperty = CurrentUserPropertyKey.DependencyProperty;

		/// <summary>
		/// Кэширующее свойство
		/// </summary>
		public IUser CurrentUser
		{
			get { return _currentUser_cached; }
			private set
			{
				// Skips SetValue when both values are null, or when the new value equals the
				// cached one. That avoids change notifications and tracker reruns for the same
				// user.
				if (_currentUser_cached == null && value == null) return;
				if (value != null && _currentUser_cached != null && value.Equals(_currentUser_cached)) return;
				SetValue(CurrentUserPropertyKey, value);
			}
		}
		#endregion

		#region CurrentUserWaiterTeam
		private static readonly DependencyPropertyKey CurrentUserWaiterTeamPropertyKey = RegisterReadOnly<IWaiterTeam>(o => o.CurrentUserWaiterTeam, CurrentUserWaiterTeamChanged_UpdateCache);
		public static readonly DependencyProperty CurrentUserWaiterTeamProperty = CurrentUserWaiterTeamPropertyKey.DependencyProperty;
		
		/// <summary>
		/// Кэширующее свойство
		/// </summary>
		public IWaiterTeam CurrentUserWaiterTeam
		{
			get { return _currentUserWaiterTeam_cached; }
			private set
			{
				if (_currentUserWaiterTeam_cached == null && value == null) return;
				if (value != null && _currentUserWaiterTeam_cached != null && value.Equals(_currentUserWaiterTeam_cached)) return;
				SetValue(CurrentUserWaiterTeamPropertyKey, value);
			}
		}
		#endregion
		
		#region LastUser
		private static readonly DependencyPropertyKey LastUserPropertyKey = RegisterReadOnly<IUser>(o => o.LastUser, LastUserChanged_UpdateCache);
		public static readonly DependencyProperty LastUserProperty = LastUserPropertyKey.DependencyProperty;
		
		/// <summary>
		/// Кэширующее свойство
		/// </summary>
		public IUser LastUser
		{
			get { return _lastUser_cached; }
			private set
			{
				if (_lastUser_cached == null && value == null) return;
				if (value != null && _lastUser_cached != null && value.Equals(_lastUser_cached)) return;
				SetValue(LastUserPropertyKey, value);
			}
		}
		#endregion
		
		#endregion

		#region IsPersonalSessionOpened
		/// <summary>
		/// Set true by the constructor's session-opened stream, and reset to the server's answer on
		/// each user switch.
		/// </summary>
		private static readonly DependencyPropertyKey IsPersonalSessionOpenedPropertyKey = RegisterReadOnly<bool>(o => o.IsPersonalSessionOpened);
		public static readonly DependencyProperty IsPersonalSessionOpenedProperty = IsPersonalSessionOpenedPropertyKey.DependencyProperty;
		public bool IsPersonalSessionOpened
		{
			get { return (bool)GetValue(IsPersonalSessionOpenedProperty); }
			private set
			{
				SetValue(IsPersonalSessionOpenedPropertyKey, value);
			}
		}
		#endregion

		#region CanViewDelivery
		/// <summary>
		/// There is no public setter, so the value is written only by the tracker through the key.
		/// </summary>
		private static readonly DependencyPropertyKey CanViewDeliveryPropertyKey = RegisterReadOnly<bool>(o => o.CanViewDelivery);
		public static readonly DependencyProperty CanViewDeliveryProperty = CanViewDeliveryPropertyKey.DependencyProperty;
		public bool CanViewDelivery
		{
			get { return (bool) GetValue(CanViewDeliveryProperty); }
		}
		#endregion

		#region CanViewGoToOrdersList
		private static readonly DependencyPropertyKey CanViewGoToOrdersListPropertyKey = RegisterReadOnly<bool>(o => o.CanViewGoToOrdersList);
		public static readonly DependencyProperty CanViewGoToOrdersListProperty = CanViewGoToOrdersListPropertyKey.DependencyProperty;
		public bool CanViewGoToOrdersList
		{
			get { return (bool) GetValue(CanViewGoToOrdersListProperty); }
		}
		#endregion

		#region CanViewGoToCurrentOrder
		private static readonly DependencyPropertyKey CanViewGoToCurrentOrderPropertyKey = RegisterReadOnly<bool>(o => o.CanViewGoToCurrentOrder);
		public static readonly DependencyProperty CanViewGoToCurrentOrderProperty = CanViewGoToCurrentOrderPropertyKey.DependencyProperty;
		public bool CanViewGoToCurrentOrder
		{
			get { return (bool) GetValue(CanViewGoToCurrentOrderProperty); }
		}
		#endregion

		#region CanViewTabsByWaiter
		private static readonly DependencyPropertyKey CanViewTabsByWaiterPropertyKey = RegisterReadOnly<bool>(o => o.CanViewTabsByWaiter);
		public static readonly DependencyProperty CanViewTabsByWaiterProperty = CanViewTabsByWaiterPropertyKey.DependencyProperty;
		public bool CanViewTabsByWaiter
		{
			get { return (bool)GetValue(CanViewTabsByWaiterProperty); }
		}
		#endregion

		#region CanViewClosedOrderSums
		private static readonly DependencyPropertyKey CanViewClosedOrderSumsPropertyKey = RegisterReadOnly<bool>(o => o.CanViewClosedOrderSums);
		public static readonly DependencyProperty CanViewClosedOrderSumsProperty = CanViewClosedOrderSumsPropertyKey.DependencyProperty;
		public bool CanViewClosedOrderSums
		{
			get { return (bool)GetValue(CanViewClosedOrderSumsProperty); }
		}
		#endregion

		private static bool CalcCanViewDeliveries(SessionModel model)
		{
			return
				Services.License.IsDeliveryEnabled &&
				HasAnyPermission(model, OpenDeliveryScreenSet);
		}

		private static bool CalcCanViewGoToOrdersList(SessionModel model)
		{
			// The orders list button needs all four: a non-KDS terminal, an open personal session,
			// the FastFood routine, and any permission from OpenOrdersScreenSet.
			return
				!Services.LocalDevices.LocalTerminal.IsKdsTerminal &&
				model.IsPersonalSessionOpened &&
				ModelFactory.GroupSettings.Routine == CashServerRoutine.FastFood &&
				HasAnyPermission(model, OpenOrdersScreenSet);
		}

		/// <summary>
		/// This is the TableService counterpart, and CAN_HAVE_ORDERS alone is required here.
		/// </summary>
		private static bool CalcCanViewGoToCurrentOrder(SessionModel model)
		{
			return
				!Services.LocalDevices.LocalTerminal.IsKdsTerminal &&
				model.IsPersonalSessionOpened &&
				ModelFactory.GroupSettings.Routine == CashServerRoutine.TableService &&
				HasPermission(model, Permission.CAN_HAVE_ORDERS);
		}

		private static bool CalcCanViewTabsByWaiter(SessionModel model)
		{
			if (!model.IsPersonalSessionOpened)
				return false;

			if (!ModelFactory.GroupSettings.IsTabMode)
				return false;

			// For example, a user whose only permission is CAN_AUTH_PAYMENT gets true under
			// FastFood, where the whole set counts, but false under TableService, where only
			// CAN_HAVE_ORDERS counts.
			Permission[] permissions = ModelFactory.GroupSettings.Routine == CashServerRoutine.TableService ? new[] { Permission.CAN_HAVE_ORDERS } : OpenOrdersScreenSet;
			return HasAnyPermission(model, permissions);
		}

		private static bool CalcCanViewClosedOrdersSums(SessionModel model)
		{
			return HasPermission(model, Permission.CAN_VIEW_CLOSED_ORDERS_SUMS);
		}
		
		private void UpdateLastUser(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			// Events queued on the dispatcher can arrive after disposal and are ignored here.
			if (IsDisposed)
				return;
			
			LastUser = user;
			// Permissions come from CurrentUser, not from the argument. Every caller passes
			// CurrentUser, or the user just assigned to it.
			CurrentUserPermissions.Set(Permission.VALUES.Where(p => CurrentUser.Allowed(p)));
			var waiter = (WaiterModel)ModelFactory.GetWaiterById(user.Id);
			waiter.Update();
			lastUserChanged.OnNext(user);
		}

		private void OnActiveSessionChange(IUser user)
		{
			if (ReferenceEquals(CurrentUser, user))
				return;
			
			// The previous user's subscriptions are disposed before switching, so their late
			// events cannot refresh data for the new user.
			usersAndRolesSubscription?.Dispose();
			usersAndRolesSubscription = null;

			CurrentUser = user;
			UpdateCurrentWaiterTeam();
			// Recomputed on every switch, so a null user always ends with the flag false.
			IsPersonalSessionOpened = user != null && Services.Users.HasPersonalSession(user);

			// With no user, no subscriptions are made and LastUser keeps its old value.
			if (user == null)
				return;

			// The first filter checks the captured user off-thread. After marshalling, the second
			// check against CurrentUser drops events queued before a switch to another user.
			var userUpdatedOrRoleAssignmentsUpdated = 
				ServerEntityChanged<IUser>.Observable
					.Where( e => ReferenceEquals(e.Entity , user))
					.ObserveOn(UiDispatcher.DispatcherScheduler)
					.Where( e => ReferenceEquals(e.Entity , CurrentUser))
					.Subscribe(_ => UpdateLastUser(CurrentUser));
			
			// Role changes are collected until ServerEntitiesUpdateFinished fires, so a batch
			// causes at most one refresh, and empty batches are dropped. A refresh happens only if
			// a changed role is the user's main role or one of their roles.
			var roleUpdatedSubscription = ServerEntityChanged<IRole>.Observable
				.Buffer(() => ServerEntitiesUpdateFinished.Observable)
				.Where(buffer => buffer.Count > 0)
				.ObserveOn(UiDispatcher.DispatcherScheduler)
				.Subscribe(
					buffer =>
					{
						if (CurrentUser == null)
							return;
						
						if (buffer.Select( e => e.Entity ).Any(role => role == CurrentUser.MainRole || CurrentUser.Roles.Contains(role)))
							UpdateLastUser(CurrentUser);
					});
			
			// This uses the same two-step check for role changes or openings of the user's
			// personal session, and each match re-reads permissions.
			var personalSessionChangeRoleSubscription =
				Services.Users.PersonalSessionsChanged
					.Where(e => e.
				           ContainsSessionChangeRoleFor(user) ||
				           e.ContainsSessionOpenFor(user))
					.ObserveOn(UiDispatcher.DispatcherScheduler)
					.Subscribe(e =>
					{
						if (CurrentUser == null)
							return;
						
						if (e.ContainsSessionChangeRoleFor(CurrentUser) || e.ContainsSessionOpenFor(CurrentUser))
							UpdateLastUser(CurrentUser);
					});

			usersAndRolesSubscription =
				new CompositeDisposable(
					userUpdatedOrRoleAssignmentsUpdated,
					roleUpdatedSubscription,
					personalSessionChangeRoleSubscription);

			// Performs the first permission and waiter refresh for the new user.
			UpdateLastUser(user);
		}

		private void UpdateCurrentWaiterTeam()
		{
			// A null user clears the team.
			CurrentUserWaiterTeam = CurrentUser?.TryGetWaiterTeam();
		}

		protected override void DisposeCore()
		{
			// Runs before the base disposal, which releases what AddDisposable registered.
			usersAndRolesSubscription?.Dispose();
			base.DisposeCore();
		}

		private static bool HasPermission(
			SessionModel model,
			Permission permission)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			if (permission == null)
				throw new ArgumentNullException(nameof(permission));

			// Throws if either argument is null. Otherwise it is true when the permission is in
			// the collection filled by UpdateLastUser.
			return model.CurrentUserPermissions.Contains(permission);
		}

		private static bool HasAnyPermission(
			SessionModel model,
			params Permission[] permissions)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			if (permissions == null)
				throw new ArgumentNullException(nameof(permissions));

			// An empty array yields false.
			return permissions.Any(model.CurrentUserPermissions.Contains);
		}
	}

	#endregion
}
