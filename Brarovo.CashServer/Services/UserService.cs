/*
 * Authenticates front users by card, key, PIN or KDS screen, tracks their personal work sessions
 * and roles, keeps per-user start page and order view settings, and answers permission checks.
 * Session and settings work goes to one inner instance that Init picks: on the main cash it edits
 * the shared PersonalSessions and PersonalSettings singletons, saves them and queues attendance
 * events for upload. On other terminals it forwards each change through IRemoteUserService and
 * keeps local copies that follow the synchronized data. The Guid-based Try methods take ids
 * instead of entities and run only on the main cash instance. Opens, role changes and closes are
 * published through PersonalSessionsChanged, so Init must run before any session or settings call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис для работы с пользователями.
	/// </summary>
	internal sealed class UserService : ServiceBase, IUserService, Brarovo.CashServer.Services.Core.IInitable, IRemoteUserService, IHostedRemoteService, IDisposable
	{
		/// <summary>
		/// Gives access to server entities (users, salary settings) and front entities (the session
		/// and settings singletons).
		/// </summary>
		private IEntitiesManager entitiesManager;
		private ILocalDevicesService localDevicesService;
		private Brarovo.CashServer.Services.MainCash.IMainCashService mainCashService;
		private IConfigService configService;
		private Brarovo.CashServer.Services.Core.IRmsUploadService rmsUploadService;
		private ISubstitutionCardService substitutionCardService;
		private ICurrentUserService currentUserService;
		/// <summary>
		/// Null until Init runs; every session, role and settings method except
		/// TryExecuteMainCashFunction reads it without a null check.
		/// </summary>
		private UserServiceInstanceBase serviceInstance;

		public UserService(IEntitiesManager entitiesManager, ILocalDevicesService localDevicesService, Brarovo.CashServer.Services.MainCash.IMainCashService mainCashService,
			IConfigService configService, Brarovo.CashServer.Services.Core.IRmsUploadService rmsUploadService, ISubstitutionCardService substitutionCardService,
			ICurrentUserService currentUserService, IServiceProvider serviceProvider) : base(serviceProvider)
		{
			// Each dependency is required, so a null one fails construction at once instead of
			// failing at first use.
			this.entitiesManager = entitiesManager ?? throw new ArgumentNullException(nameof(entitiesManager));
			this.localDevicesService = localDevicesService ?? throw new ArgumentNullException(nameof(localDevicesService));
			this.mainCashService = mainCashService ?? throw new ArgumentNullException(nameof(mainCashService));
			this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
			this.rmsUploadService = rmsUploadService ?? throw new ArgumentNullException(nameof(rmsUploadService));
			this.substitutionCardService = substitutionCardService ?? throw new ArgumentNullException(nameof(substitutionCardService));
			this.currentUserService = currentUserService ?? throw new ArgumentNullException(nameof(currentUserService));
		}

		public void Init()
		{
			// Both singletons come from front entities and are handed to the instance, which reads
			// them everywhere and writes them only on the main cash.
			var personalSessions = entitiesManager.FrontEntities.GetSingleton<PersonalSessions>();
			var personalSettings = entitiesManager.FrontEntities.GetSingleton<PersonalSettings>();
			// The main cash instance owns and saves the session data; the terminal instance only
			// mirrors it and sends changes through the remote service.
			serviceInstance = mainCashService.IsMainCash
				? new MainCashUserService(entitiesManager.ServerEntities, configService, rmsUploadService, substitutionCardService, localDevicesService, personalSessions, personalSettings, Log)
                : new TerminalUserService(entitiesManager.FrontEntities, entitiesManager.ServerEntities, personalSessions, personalSettings, Log);
		}

		#region IUserService Members

		/// <summary>
		/// Returns null on success and a localized message on refusal, so callers treat any
		/// non-null result as the text to show.
		/// </summary>
		public string AuthByCard(IUser user)
		{
			// CheckUser throws for a null or plugin-only user, so only a non-employee gets the
			// refusal message here.
			if (!CheckUser(user))
				return LoginPageLocalResources.CardOwnerIsNotEmployee;

			if (user.IsPasswordExpired)
				return LoginPageLocalResources.PasswordExpired;

			// The session is set before the event is fired and the settings are loaded, so
			// handlers of the authorization event already see the new active session.
			currentUserService.ActiveSession = new UserSession(user, AuthType.Card);
			FrontEventsHelper.FireCardAuthorization(user, new Brarovo.Data.Card(user.Card));
			FillPersonalSettings(user);
			return null;
		}

		/// <summary>
		/// Works like AuthByCard, with the key auth type, the key authorization event and the key
		/// refusal message.
		/// </summary>
		public string AuthByKey(IUser user)
		{
			if (!CheckUser(user))
				return LoginPageLocalResources.KeyOwnerIsNotEmployee;

			if (user.IsPasswordExpired)
				return LoginPageLocalResources.PasswordExpired;

			currentUserService.ActiveSession = new UserSession(user, AuthType.Key);
			FrontEventsHelper.FireKeyAuthorization(user, new Brarovo.Data.Card(user.Card));
			FillPersonalSettings(user);
			return null;
		}

		/// <summary>
		/// Throws instead of returning false for a null or plugin-only user, because neither may
		/// log in at all; a false result only means the user is not an employee.
		/// </summary>
		private static bool CheckUser(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			if (user.OnlyForPlugins)
				throw new ArgumentException(@"Cannot auth user that is accepted only for plugins.", nameof(user));

			return user.IsEmployee;
		}

		/// <summary>
		/// Finds the user by PIN through SearchUserToAuthorize, so the same activity and department
		/// rules apply as for the other search paths.
		/// </summary>
		public string AuthByPin(string pin)
		{
			// Users without a PIN never match, and a null pin argument matches nobody because of
			// the explicit null test.
			var users = SearchUserToAuthorize(user => user.IsEmployee && user.Pin != null && user.Pin == pin);
			// Example: two active employees sharing PIN 1234 give a count of 2, so neither is
			// logged in and the ambiguity message is returned.
			switch (users.Count)
			{
				case 0:
					return CommonUILocalResources.NoSuchPIN;
				case 1:
					var auth = users.Single();

					if (auth.IsPasswordExpired)
						return LoginPageLocalResources.PinExpired;

					currentUserService.ActiveSession = new UserSession(auth, AuthType.Pin);
					FrontEventsHelper.FirePinAuthorization(auth);
					FillPersonalSettings(auth);
					return null;
				default:
					return OrderScreenLocalResources.AmbiguousCard;
			}
		}

		/// <summary>
		/// Unlike the card and key paths, the refusal text names the user through its name and
		/// code.
		/// </summary>
		public string AuthForKDSScreen(IUser user)
		{
			if (!CheckUser(user))
				return string.Format(LoginPageLocalResources.UserIsNotEmployee, user.Name, user.Code);

			if (user.IsPasswordExpired)
				return LoginPageLocalResources.PasswordExpired;

			currentUserService.ActiveSession = new UserSession(user, AuthType.KDSTerminal);
			FrontEventsHelper.FireKDSSCreenAuthorization(user);
			FillPersonalSettings(user);
			return null;
		}

		/// <summary>
		/// Ends the front session; the logout event is fired even when no session is active.
		/// </summary>
		public void Logout()
		{
			// Settings are saved before the session is cleared because SavePersonalSettings needs
			// the session's user.
			if (currentUserService.ActiveSession != null)
				SavePersonalSettings(currentUserService.ActiveSession.User);
			FrontEventsHelper.FireUserLogout();
			currentUserService.ActiveSession = null;
		}

		/// <summary>
		/// Returns the active, not deleted users that match the filter, narrowed by department
		/// rules when the match is ambiguous.
		/// </summary>
		public IReadOnlyCollection<IUser> SearchUserToAuthorize(Func<IUser, bool> filter)
		{
			if (filter == null)
				throw new ArgumentNullException(nameof(filter));

			// With strict department checking, users outside the current department are dropped in
			// the query itself, so the narrowing below is skipped.
			var strictDepartmentCheck = entitiesManager.ServerEntities.GetSingleton<ISalarySettings>().StrictDepartmentCheck;
			// IsUserActive runs before the caller's filter, so the filter only sees users that may
			// work now.
			var users = entitiesManager.ServerEntities.GetAllNotDeleted<IUser>(user =>
				(!strictDepartmentCheck || user.AssignedToCurrentDepartment) && IsUserActive(user) && filter(user));

			// Если найдено больше 1 пользователя, то уточняем поиск
			if (users.Count < 2 || strictDepartmentCheck)
				return users;

			// Оставляем пользователей, которые привязаны к текущему подразделению
			var usersFromCurrentDepartment = users.Where(user => user.AssignedToCurrentDepartment).ToArray();

			// Example: three users match and one is assigned to the current department, so that
			// one is returned; if none were assigned, all three would be returned.
			return usersFromCurrentDepartment.Length > 0 ? usersFromCurrentDepartment : users;
		}

		/// <summary>
		/// Decides from the roles and the activation and deactivation dates whether the user may
		/// work at the present local time.
		/// </summary>
		internal static bool IsUserActive(IUser user)
		{
			if (user.OnlyForPlugins)
				return false;

			// An employee with no main role is treated as inactive whatever the dates say.
			if (user.MainRole == null && user.IsEmployee)
				// теоретически могут выдать карту сотруднику без ролей
				return false;

			// Пользователю разрешено работать только после даты активации и до даты деактивации.
			//
			// У пользователя могут быть или обе даты, или ни одной, или одна из дат.
			var now = DateTime.Now;
			// An activation date in the future blocks the user even if a deactivation date is also
			// set.
			if (user.ActivationDate != null && user.ActivationDate > now)
			{
				// Пользователь ещё не начал работать.
				return false;
			}
			if (user.DeactivationDate == null)
				// деактивация не установлена => пользователь работает
				return true;
			// Example on a day scale: deactivation on day 10, activation on day 20, now day 30
			// gives true because activation is later; activation on day 5, deactivation on day 10,
			// now day 30 gives false.
			if (user.ActivationDate != null)
				// деактивация установлена, активация установлена: если не достигли деактивации - работает
				return user.ActivationDate > user.DeactivationDate || user.DeactivationDate > now;

			// теперь деактивация установлена, а активация - не установлена: если не достигли деактивации - работает
			return user.DeactivationDate > now;
		}

		#endregion

		#region IRemoteUserService Members

		/// <summary>
		/// On the main cash the inner open always yields a revision, so false comes only from the
		/// terminal path, for example after a connection failure.
		/// </summary>
		public bool OpenPersonalSession(IUser user, DateTime date, IRole role)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			return serviceInstance.TryOpenPersonalSession(user, date, role, localDevicesService.LocalTerminal).HasValue;
		}

		/// <summary>
		/// Wraps one user and time in a dictionary so single and batch closes share one code path.
		/// </summary>
		public bool ClosePersonalSession(IUser user, DateTime date, bool sendSync)
		{
			var singlePersonalSession = new Dictionary<IUser, DateTime> { { user, date } };
			return ClosePersonalSession(singlePersonalSession, sendSync);
		}

		public bool ClosePersonalSession(IDictionary<IUser, DateTime> sessionsToClose, bool sendSync)
		{
			if (sessionsToClose == null)
				throw new ArgumentNullException(nameof(sessionsToClose));

			// An empty dictionary counts as success and never reaches the inner instance.
			return sessionsToClose.Count == 0 || serviceInstance.TryClosePersonalSessions(sessionsToClose, localDevicesService.LocalTerminal, sendSync).HasValue;
		}

		public bool HasPersonalSession(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			DateTime _;
			// Only the success flag matters here; the open time is discarded.
			return serviceInstance.TryGetPersonalSessionOpenTime(user, out _);
		}

		public DateTime GetPersonalSessionStartDate(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			DateTime openTime;
			// Without an open session the current local time is returned, so callers cannot tell a
			// missing session from one that just started.
			return serviceInstance.TryGetPersonalSessionOpenTime(user, out openTime) ? openTime : DateTime.Now;
		}

		public IRole TryGetCurrentRole(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			// Plugin-only users have no personal sessions, so their main role stands in for the
			// current role.
			return user.OnlyForPlugins ? user.MainRole : serviceInstance.TryGetCurrentRole(user);
		}

		public bool RoleChangeAvailableFor(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			// Role change is offered only under strict schedule checking and only to users with at
			// least two active roles.
			return entitiesManager.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck && user.GetActiveRoles().AtLeast(2);
		}

		public bool ChangeRole(IUser user, DateTime changeTime, IRole role)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			if (role == null)
				throw new ArgumentNullException(nameof(role));

			// Returns false when the user has no open session or the inner instance fails; on the
			// main cash, times earlier than the session's open or last role change throw.
			return serviceInstance.TryChangeRole(user, changeTime, role, localDevicesService.LocalTerminal).HasValue;
		}

		public IDictionary<IUser, PersonalSessionInfo> GetAllPersonalSessions()
		{
			// The instance returns a new dictionary, so callers may iterate it without holding any
			// lock.
			return serviceInstance.GetAllPersonalSessions();
		}

		public IEnumerable<IUser> GetAllPersonalSessionsUsers()
		{
			return GetAllPersonalSessions().Keys;
		}

		/// <summary>
		/// All subscribers share the instance's one published stream; empty change sets are
		/// filtered out there.
		/// </summary>
		public IObservable<PersonalSessionsChangedEventArgs> PersonalSessionsChanged => serviceInstance.PersonalSessionsChanged;

		#endregion

		#region Необходимое для логаута

		/// <summary>
		/// Выбранная стартовая страница.
		/// </summary>
		public UserStartPage StartPage { get; set; }

		/// <summary>
		/// Выбранный тип отображения чеков.
		/// </summary>
		public OrdersViewMode OrdersView { get; set; }

		/// <summary>
		/// A user without stored settings gets the default enum values for both the start page and
		/// the orders view.
		/// </summary>
		private void FillPersonalSettings(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			var settingInfo = serviceInstance.TryGetPersonalSettings(user);
			StartPage = settingInfo?.StartPage ?? default;
			OrdersView = settingInfo?.OrdersView ?? default;
		}

		/// <summary>
		/// Stores the values of StartPage and OrdersView as they stand at logout, including any
		/// changes made during the session.
		/// </summary>
		private void SavePersonalSettings(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			serviceInstance.TrySavePersonalSettings(user, new PersonalSettingInfo(StartPage, OrdersView));
		}

		#endregion

		/// <summary>
		/// Disposes only the inner instance, which releases its salary settings subscription.
		/// </summary>
		public void Dispose()
		{
			serviceInstance?.Dispose();
		}

		#region Проверки прав

		/// <summary>
		/// Проверяет, разрешена ли данному пользователю определённая операция.
		/// </summary>
		/// <param name="user">Пользователь, для которого проверяются права.</param>
		/// <param name="permission">Проверяемое право.</param>
		/// <returns><b>true</b>, если пользователю разрешено выполнить операцию, иначе - <b>false</b>.</returns>
		public bool Allowed(IUser user, Permission permission)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			if (permission == null)
				throw new ArgumentNullException(nameof(permission));

			// The check receives the role chosen by the private Allowed overload, which may be
			// null when schedules are not strict.
			return Allowed(user, role => user.Allowed(permission, role));
		}

		/// <summary>
		/// Проверяет, разрешена ли данному пользователю определённая операция.
		/// </summary>
		/// <param name="user">Пользователь, для которого проверяются права.</param>
		/// <param name="permissions">Проверяемые права. Возвращает <b>true</b>, если у пользователя есть все <paramref name="permissions"/>.
		/// Если <paramref name="permissions"/> пуст, то возвращает <b>true</b>.</param>
		/// <returns><b>true</b>, если пользователь имеет права <paramref name="permissions"/>, иначе - <b>false</b>.</returns>
		public bool Allowed(IUser user, params Permission[] permissions)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			if (permissions == null)
				throw new ArgumentNullException(nameof(permissions));

			// An empty array gives true, because All over no elements is true.
			return Allowed(user, role => permissions.All(p => user.Allowed(p, role)));
		}

		/// <summary>
		/// Проверяет, разрешена ли данному пользователю определённая операция.
		/// </summary>
		/// <param name="user">Пользователь, для которого проверяются права.</param>
		/// <param name="role">Роль пользователя, для которой проверяются права.</param>
		/// <param name="checkMode">Режим, в котором проверяются <paramref name="permissions"/>.</param>
		/// <param name="permissions">Проверяемые права.</param>
		/// <returns><b>true</b>, если пользователь имеет права <paramref name="permissions"/>, иначе - <b>false</b>.</returns>
		public bool Allowed(IUser user, IRole role, PermissionsCheckMode checkMode, params Permission[] permissions)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			if (permissions == null)
				throw new ArgumentNullException(nameof(permissions));

			// This overload uses the role passed in and skips the strict schedule lookup; the
			// query is lazy, so All and Any stop at the first deciding result.
			var checkResults = permissions.Select(p => user.Allowed(p, role));
			switch (checkMode)
			{
				case PermissionsCheckMode.All:
					return checkResults.All(x => x);
				case PermissionsCheckMode.Any:
					return checkResults.Any(x => x);
				default:
					// Any other mode value throws instead of silently answering false.
					throw new UnsupportedEnumValueException<PermissionsCheckMode>("checkMode", checkMode);
			}
		}

		/// <summary>
		/// Проверяет, разрешена ли данному пользователю одна из операций.
		/// </summary>
		/// <param name="user">Пользователь, для которого проверяются права.</param>
		/// <param name="permissions">Проверяемые права. Возвращает <b>false</b>, если у пользователя нет ни одного права из <paramref name="permissions"/>.
		/// Если <paramref name="permissions"/> пуст, то возвращает <b>false</b>.</param>
		/// <returns><b>true</b>, если пользователь имеет одно из прав <paramref name="permissions"/>, иначе - <b>false</b>.</returns>
		public bool AllowedAny(IUser user, params Permission[] permissions)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			if (permissions == null)
				throw new ArgumentNullException(nameof(permissions));

			// An empty array gives false, because Any over no elements is false.
			return Allowed(user, role => permissions.Any(p => user.Allowed(p, role)));
		}

		/// <summary>
		/// Проверяет, разрешена ли данному пользователю одна из операций.
		/// </summary>
		/// <param name="user">Пользователь, для которого проверяются права.</param>
		/// <param name="permissions">Проверяемые права. Возвращает <b>false</b>, если у пользователя нет ни одного права из <paramref name="permissions"/>.
		/// Если <paramref name="permissions"/> пуст, то возвращает <b>false</b>.</param>
		/// <returns><b>true</b>, если пользователь имеет одно из прав <paramref name="permissions"/>, иначе - <b>false</b>.</returns>
		public bool AllowedAny(IUser user, IEnumerable<Permission> permissions)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			if (permissions == null)
				throw new ArgumentNullException(nameof(permissions));

			// Same as the params overload but accepts any sequence; it is also the target of the
			// Any branch in the mode-based overload.
			return Allowed(user, role => permissions.Any(p => user.Allowed(p, role)));
		}

		/// <summary>
		/// Resolves the role to check against and hands it to the given predicate.
		/// </summary>
		private bool Allowed(IUser user, Func<IRole, bool> check)
		{
			IRole currentRole = null;
			// Under strict schedule checking, permissions depend on the role of the user's open
			// session, so a user without a current role is denied everything.
			if (entitiesManager.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck)
			{
				currentRole = TryGetCurrentRole(user);
				// у пользователя не установлена текущая роль
				if (currentRole == null)
					return false;
			}
			// Without strict checking the role stays null, and user.Allowed receives null as the
			// role.
			return check(currentRole);
		}

		/// <summary>
		/// Проверяет, разрешена ли данному пользователю определённая операция.
		/// </summary>
		/// <param name="user">Пользователь, для которого проверяются права.</param>
		/// <param name="checkMode">Режим, в котором проверяются <paramref name="permissions"/>.</param>
		/// <param name="permissions">Проверяемые права. Если <paramref name="permissions"/> пуст, то возвращает <b>true</b>.</param>
		/// <returns><b>true</b>, если пользователь имеет права <paramref name="permissions"/>, иначе - <b>false</b>.</returns>
		public bool Allowed(IUser user, PermissionsCheckMode checkMode, params Permission[] permissions)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			if (permissions == null)
				throw new ArgumentNullException(nameof(permissions));

			// если пустой массив прав, то право всегда разрешено
			if (permissions.IsEmpty())
				return true;

			// Empty arrays already returned true above, so Any mode here answers true for an empty
			// array, unlike AllowedAny, which returns false for one.
			switch (checkMode)
			{
				case PermissionsCheckMode.All:
					return Allowed(user, permissions);
				case PermissionsCheckMode.Any:
					return AllowedAny(user, permissions);
				default:
					throw new UnsupportedEnumValueException<PermissionsCheckMode>("checkMode", checkMode);
			}
		}

		#endregion

		#region Реализация методов для главной кассы

		/// <summary>
		/// Guid-based entry point; it returns null before Init and throws when this cash is not the
		/// main cash.
		/// </summary>
		public int? TryOpenPersonalSession(Guid userId, DateTime openTime, Guid? roleId, Guid? terminalId)
		{
			return TryExecuteMainCashFunction(mainCashInstance => mainCashInstance.TryOpenPersonalSession(userId, openTime, roleId, terminalId));
		}

		public int? TryClosePersonalSessions(KeyValuePair<Guid, DateTime>[] sessions, Guid? terminalId)
		{
			if (sessions == null)
				throw new ArgumentNullException(nameof(sessions));

			return TryExecuteMainCashFunction(mainCashInstance => mainCashInstance.TryClosePersonalSessions(sessions, terminalId));
		}

		public int? TryChangeRole(Guid userId, DateTime changeTime, Guid roleId, Guid? terminalId)
		{
			return TryExecuteMainCashFunction(mainCashInstance => mainCashInstance.TryChangeRole(userId, changeTime, roleId, terminalId));
		}

		public int? TrySavePersonalSettings(Guid userId, UserStartPage startPage, OrdersViewMode ordersView)
		{
			return TryExecuteMainCashFunction(mainCashInstance => mainCashInstance.TrySavePersonalSettings(userId, startPage, ordersView));
		}

		/// <summary>
		/// Runs the function on the main cash instance; before Init it logs and returns null
		/// instead of throwing.
		/// </summary>
		private int? TryExecuteMainCashFunction(Func<MainCashUserService, int?> func)
		{
			if (serviceInstance == null)
			{
				Log.Info("Received open personal session request before initialization");
				return null;
			}

			// A terminal instance cannot serve these id-based calls, so the cast failure is turned
			// into an InvalidOperationException.
			var mainCashInstance = serviceInstance as MainCashUserService;
			if (mainCashInstance == null)
				throw new InvalidOperationException("This method should be called only on main cash.");

			return func(mainCashInstance);
		}

		#endregion

		#region inner

		/// <summary>
		/// Holds the state shared by both modes: the change stream, the strict schedule flag and
		/// the session and settings singletons.
		/// </summary>
		private abstract class UserServiceInstanceBase : IDisposable
		{
			/// <summary>
			/// The salary settings subscription; Dispose releases it.
			/// </summary>
			private readonly IDisposable subscription;
			private readonly Subject<PersonalSessionsChangedEventArgs> personalSessionsChanged = new Subject<PersonalSessionsChangedEventArgs>();
			/// <summary>
			/// Caches the last seen StrictScheduleCheck value so that only real transitions are
			/// acted on.
			/// </summary>
			private bool currentStrictScheduleCheck;
			protected readonly ILog Log;
			protected readonly PersonalSessions PersonalSessions;
			protected readonly PersonalSettings PersonalSettings;

			protected UserServiceInstanceBase(
				IServerEntitiesManager serverEntitiesManager,
				PersonalSessions personalSessions,
				PersonalSettings personalSettings,
				ILog log)
			{
				if (personalSessions == null)
					throw new ArgumentNullException(nameof(personalSessions));
				if (personalSettings == null)
					throw new ArgumentNullException(nameof(personalSettings));
				if (log == null)
					throw new ArgumentNullException(nameof(log));

				Log = log;
				PersonalSessions = personalSessions;
				PersonalSettings = personalSettings;

				// Publish with RefCount shares one subscription to the subject among all observers
				// and drops change sets that carry no changes.
				PersonalSessionsChanged = personalSessionsChanged
					.Where(args => !args.IsEmpty)
					.Publish()
					.RefCount();

				// The initial value is read before subscribing, so the first notification with an
				// unchanged value does nothing.
				currentStrictScheduleCheck = serverEntitiesManager.GetSingleton<ISalarySettings>().StrictScheduleCheck;
				subscription = serverEntitiesManager.GetObserverableFor<ISalarySettings>().Subscribe(SalarySettingsChanged);
			}

			/// <summary>
			/// Only a false-to-true switch triggers BecomeStrictScheduleCheck; turning strict
			/// checking off just updates the cache.
			/// </summary>
			private void SalarySettingsChanged(EntityChangedEventArgs<ISalarySettings> e)
			{
				if (currentStrictScheduleCheck == e.Entity.StrictScheduleCheck)
					return;

				currentStrictScheduleCheck = e.Entity.StrictScheduleCheck;
				if (currentStrictScheduleCheck)
					BecomeStrictScheduleCheck();
			}

			/// <summary>
			/// Locks the UI when strict schedule checking switches on; the main cash override adds
			/// role assignment on top.
			/// </summary>
			protected virtual void BecomeStrictScheduleCheck()
			{
				Controller.ViewManager.LockUI();
			}

			/// <summary>
			/// Получает всех пользователей с открытыми персональными сессиями.
			/// </summary>
			/// <returns>Коллекция с пользователями и их сессиями.</returns>
			public abstract IDictionary<IUser, PersonalSessionInfo> GetAllPersonalSessions();

			public IObservable<PersonalSessionsChangedEventArgs> PersonalSessionsChanged { get; }

			protected void OnPersonalSessionOpened(IUser user, PersonalSessionInfo sessionInfo, bool isRemoteRequest)
			{
				OnPersonalSessionsChanged(PersonalSessionsChangedEventArgs.SessionOpened(user, sessionInfo, isRemoteRequest));
			}

			protected void OnPersonalSessionRoleChanged(IUser user, PersonalSessionInfo sessionInfo, bool isRemoteRequest)
			{
				OnPersonalSessionsChanged(PersonalSessionsChangedEventArgs.SessionRoleChanged(user, sessionInfo, isRemoteRequest));
			}

			protected void OnPersonalSessionsClosed(IEnumerable<IUser> users, bool isRemoteRequest)
			{
				OnPersonalSessionsChanged(PersonalSessionsChangedEventArgs.SessionsClosed(users, isRemoteRequest));
			}

			/// <summary>
			/// Every open, role change and close helper ends here, pushing the event into the
			/// subject behind PersonalSessionsChanged.
			/// </summary>
			protected void OnPersonalSessionsChanged(PersonalSessionsChangedEventArgs eventArgs)
			{
				personalSessionsChanged.OnNext(eventArgs);
			}

			/// <summary>
			/// Проверяет, открыта ли у данного пользователя персональная сессия.
			/// </summary>
			/// <param name="user">Пользователь, для которого проверяется информация.</param>
			/// <param name="openTime">Возвращает время открытия сессии или <see langword="default"/>, если сессии нет.</param>
			/// <returns><b>true</b>, если у данного пользователя существует активная сессия.</returns>
			public abstract bool TryGetPersonalSessionOpenTime(IUser user, out DateTime openTime);

			/// <summary>
			/// Пытается получить текущую роль пользователя.
			/// </summary>
			/// <param name="user">Пользователь, для которого получается роль.</param>
			/// <returns>Роль открытой сессии или основная роль пользователя, если сессии нет.</returns>
			public abstract IRole TryGetCurrentRole(IUser user);

			/// <summary>
			/// Пытается открыть новую персональную сессию.
			/// </summary>
			/// <param name="user">Пользователь, начинающий работать.</param>
			/// <param name="openTime">Время начала работы.</param>
			/// <param name="role">Роль, с которой работает пользователь.</param>
			/// <param name="terminal">Терминал, на котором происходит начало работы.</param>
			/// <returns>Ревизия на сервере или <see langword="null"/>, если операция не удалась.</returns>
			public abstract int? TryOpenPersonalSession(IUser user, DateTime openTime, IRole role, ITerminal terminal);

			/// <summary>
			/// Пытается закрыть персональные сессии.
			/// </summary>
			/// <param name="personalSessions">Сессии для закрытия: пользователи и время закрытия.</param>
			/// <param name="terminal">Терминал, на котором происходит закрытие сессий.</param>
			/// <param name="sendSync">Нужно ли немедленно отправить событие на сервер.</param>
			/// <returns>Ревизия на сервере или <see langword="null"/>, если операция не удалась.</returns>
			public abstract int? TryClosePersonalSessions(IDictionary<IUser, DateTime> personalSessions, ITerminal terminal, bool sendSync);

			/// <summary>
			/// Пытается сменить роль пользователя.
			/// </summary>
			/// <param name="user">Пользователь, меняющий роль.</param>
			/// <param name="changeTime">Время смены роли.</param>
			/// <param name="role">Новая роль.</param>
			/// <param name="terminal">Терминал, на котором происходит смена роли.</param>
			/// <returns>Ревизия на сервере или <see langword="null"/>, если операция не удалась.</returns>
			public abstract int? TryChangeRole(IUser user, DateTime changeTime, IRole role, ITerminal terminal);

			/// <summary>
			/// Если у данного пользователя есть настройки, то получает их, иначе - возвращает значения по умолчанию.
			/// </summary>
			/// <param name="user">Пользователь, для которого получаются настройки.</param>
			/// <returns>Информация о настройках пользователя.</returns>
			public abstract PersonalSettingInfo TryGetPersonalSettings(IUser user);

			/// <summary>
			/// Пытается сохранить персональные настройки пользователя.
			/// </summary>
			/// <param name="user">Пользователь, для которого сохраняются настройки.</param>
			/// <param name="settings">Настройки пользователя.</param>
			/// <returns>Ревизия на сервере или <see langword="null"/>, если операция не удалась.</returns>
			public abstract int? TrySavePersonalSettings(IUser user, PersonalSettingInfo settings);

			/// <summary>
			/// Releases only the salary settings subscription; the subject is not completed.
			/// </summary>
			public void Dispose()
			{
				subscription.Dispose();
			}
		}

		// NOTE: Используется на главной кассе: модифицирует персональные сессии и рассылает изменения.
		private sealed class MainCashUserService : UserServiceInstanceBase
		{
			/// <summary>
			/// Only configService, rmsUploadService, substitutionCardService and
			/// localDevicesService are used here, for upload decisions, close comments and the
			/// local terminal.
			/// </summary>
			private IConfigService configService;
			private Brarovo.CashServer.Services.Core.IRmsUploadService rmsUploadService;
			private ISubstitutionCardService substitutionCardService;
			private ILocalDevicesService localDevicesService;

			/// <summary>
			/// Sessions and settings use separate locks, so saving settings never waits on a
			/// session change.
			/// </summary>
			private readonly object personalSessionsSyncObj = new object();
			private readonly object personalSettingsSyncObj = new object();

			private readonly IServerEntitiesManager serverEntitiesManager;

			public MainCashUserService(
			   IServerEntitiesManager serverEntitiesManager,
			   IConfigService configService,
			   Brarovo.CashServer.Services.Core.IRmsUploadService rmsUploadService,
			   ISubstitutionCardService substitutionCardService,
			   ILocalDevicesService localDevicesService,
			   PersonalSessions personalSessions,
			   PersonalSettings personalSettings,
			   ILog log) : base(serverEntitiesManager, personalSessions, personalSettings, log)
			{
				this.configService = configService;
				this.rmsUploadService = rmsUploadService;
				this.substitutionCardService = substitutionCardService;
				this.localDevicesService = localDevicesService;

				this.serverEntitiesManager = serverEntitiesManager;
			}

			/// <summary>
			/// After locking the UI, gives sessions opened without a role the only role their user
			/// can take, so those users keep their permissions under strict checking.
			/// </summary>
			protected override void BecomeStrictScheduleCheck()
			{
				base.BecomeStrictScheduleCheck();

				// Take(2) is enough to tell one available role from several; users with zero or
				// several roles keep a null role.
				var now = DateTime.Now;
				// Назначаем всем пользователям, у которых доступна только одна роль, эту роль, чтобы всё работало по-прежнему.
				GetAllPersonalSessions()
					.Where(s => s.Value.Role == null)
					.Select(s => new { user = s.Key, roles = s.Key.GetAvailableRoles(now).Take(2).ToList() })
					.Where(s => s.roles.Count == 1)
					.ForEach(s => TryChangeRole(s.user, now, s.roles[0], localDevicesService.LocalTerminal));
			}

			/// <summary>
			/// Copies under the lock so callers get a stable snapshot of the shared singleton's
			/// dictionary.
			/// </summary>
			public override IDictionary<IUser, PersonalSessionInfo> GetAllPersonalSessions()
			{
				lock (personalSessionsSyncObj)
				{
					return new Dictionary<IUser, PersonalSessionInfo>(PersonalSessions.UsersWithSessions);
				}
			}

			#region Высокоуровневые методы репликации (получают IUser и Role из идентификатора)

			/// <summary>
			/// Resolves ids to entities for a request from another terminal; a missing user aborts
			/// with null, while a missing role or terminal is logged and replaced by null.
			/// </summary>
			public int? TryOpenPersonalSession(Guid userId, DateTime openTime, Guid? roleId, Guid? terminalId)
			{
				var user = serverEntitiesManager.TryGet<IUser>(userId);
				if (user == null)
				{
					Log.Warn($"Cannot open personal session, user {userId} wasn't found. Probably server synchronization is outdated.");
					return null;
				}
				var role = roleId == null ? null : serverEntitiesManager.TryGet<IRole>(roleId.Value);
				if (roleId != null && role == null)
					Log.Warn($"Cannot open personal session, role {roleId.Value} wasn't found. Probably server synchronization is outdated.");
				var terminal = terminalId == null ? null : serverEntitiesManager.TryGet<ITerminal>(terminalId.Value);
				if (terminalId != null && terminal == null)
					Log.Warn($"Cannot open personal session, terminal {terminalId.Value} wasn't found. Probably server synchronization is outdated.");
				// The true flag marks the change as remote in the event published afterwards.
				return TryOpenPersonalSession(user, openTime, role, terminal, true);
			}

			/// <summary>
			/// Unlike opening, a missing role aborts the change, because a role change needs a
			/// target role.
			/// </summary>
			public int? TryChangeRole(Guid userId, DateTime changeTime, Guid roleId, Guid? terminalId)
			{
				var user = serverEntitiesManager.TryGet<IUser>(userId);
				if (user == null)
				{
					Log.Warn($"Cannot change role, user {userId} wasn't found. Probably server synchronization is outdated.");
					return null;
				}
				var role = serverEntitiesManager.TryGet<IRole>(roleId);
				if (role == null)
				{
					Log.Warn($"Cannot change role, role {roleId} wasn't found. Probably server synchronization is outdated.");
					return null;
				}
				var terminal = terminalId == null ? null : serverEntitiesManager.TryGet<ITerminal>(terminalId.Value);
				if (terminalId != null && terminal == null)
					Log.Warn($"Cannot change role, terminal {terminalId.Value} wasn't found. Probably server synchronization is outdated.");
				return TryChangeRole(user, changeTime, role, terminal, true);
			}

			/// <summary>
			/// Resolves each id; one missing user aborts the whole batch with null before any
			/// session is closed.
			/// </summary>
			public int? TryClosePersonalSessions(IEnumerable<KeyValuePair<Guid, DateTime>> personalSessions, Guid? terminalId)
			{
				var personalSessionsDictionary = new Dictionary<IUser, DateTime>();
				foreach (var session in personalSessions)
				{
					var user = serverEntitiesManager.TryGet<IUser>(session.Key);
					if (user == null)
					{
						Log.Warn($"Cannot close personal session, user {session.Key} wasn't found. Probably server synchronization is outdated.");
						return null;
					}
					personalSessionsDictionary.Add(user, session.Value);
				}
				var terminal = terminalId == null ? null : serverEntitiesManager.TryGet<ITerminal>(terminalId.Value);
				if (terminalId != null && terminal == null)
					Log.Warn($"Cannot close personal session, terminal {terminalId.Value} wasn't found. Probably server synchronization is outdated.");
				// Remote closes never send synchronously to the server: sendSync is false and
				// isRemoteRequest is true.
				return TryClosePersonalSessions(personalSessionsDictionary, terminal, false, true);
			}

			#endregion

			#region Низкоуровневые методы репликации (в качестве параметра принимают IUser и Role)

			/// <summary>
			/// Local calls pass isRemoteRequest as false, so the published event marks them as
			/// local.
			/// </summary>
			public override int? TryOpenPersonalSession(IUser user, DateTime openTime, IRole role, ITerminal terminal)
			{
				return TryOpenPersonalSession(user, openTime, role, terminal, false);
			}

			/// <param name="isRemoteRequest">Запрос пришёл с другого терминала; изменение не нужно отправлять туда обратно.</param>
			private int TryOpenPersonalSession(IUser user, DateTime openTime, IRole role, ITerminal terminal, bool isRemoteRequest)
			{
				// Check, edit and save run under one lock, so two opens for the same user cannot
				// both pass the check.
				lock (personalSessionsSyncObj)
				{
					// An existing session makes the call succeed with the current revision instead
					// of failing.
					if (PersonalSessions.UsersWithSessions.ContainsKey(user))
						// синхронизация ещё не успела обновиться после предыдущей попытки
						return PersonalSessions.SyncRevision;

					Log.Debug($@"Opening personal session for {user.Name} ({user.Id}) with role {(role == null ? "<null>" : role.Name)} at {openTime}.");

					// The third value records the role the session effectively started with, the
					// main role when none was given; close events fall back to it.
					var sessionInfo = new PersonalSessionInfo(openTime, role, role ?? user.MainRole);
					PersonalSessions.UsersWithSessions[user] = sessionInfo;
					// The singleton is saved before events fire, so front event handlers and
					// observers see a persisted session.
					PersonalSessions.Save();
					FrontEventsHelper.FirePersonalSessionOpened(user, role, terminal);
					SendAttendaceCreateEventToServerIfRequired(user, sessionInfo);

					Log.Debug($@"Opened personal session for {user.Name}.");

					OnPersonalSessionOpened(user, sessionInfo, isRemoteRequest);

					return PersonalSessions.SyncRevision;
				}
			}

			public override int? TryChangeRole(IUser user, DateTime changeTime, IRole role, ITerminal terminal)
			{
				return TryChangeRole(user, changeTime, role, terminal, false);
			}

			/// <summary>
			/// Replaces the session's role in place: the interval of the old role is reported as
			/// closed, and a new attendance starts at changeTime.
			/// </summary>
			private int? TryChangeRole(IUser user, DateTime changeTime, IRole role, ITerminal terminal, bool isRemoteRequest)
			{
				lock (personalSessionsSyncObj)
				{
					// Without an open session there is nothing to change, so null is returned and
					// no event fires.
					if (!PersonalSessions.UsersWithSessions.TryGetValue(user, out var sessionInfo))
						return null;

					// Example: a session opened at 10:00 cannot change role at 09:55; such a call
					// throws before anything is sent or saved.
					if (sessionInfo.OpenTime > changeTime)
						throw new BrarovoException(CommonLocalResources.PersonalSessionOpenDateLaterThanRoleChangeDate);
					if (sessionInfo.LastRoleChangeTime > changeTime)
						throw new BrarovoException(CommonLocalResources.PersonalSessionLastRoleChangeDateLaterThanRoleChangeDate);

					Log.Debug($@"Changing role to {role.Name} ({role.Id}) for user {user.Name} ({user.Id}) at {changeTime}.");

					// Called while the stored record still holds the old role, so the close event
					// is built from the old role and its start time.
					SendPersonalSessionClosedEventToServerIfRequired(new Dictionary<IUser, DateTime> { { user, changeTime } }, false);

					// ChangeRole on the session info yields the new record, which replaces the old
					// one under the same user key.
					sessionInfo = sessionInfo.ChangeRole(role, changeTime);
					PersonalSessions.UsersWithSessions[user] = sessionInfo;
					PersonalSessions.Save();

					// The attendance event for the new role is based on the updated record, whose
					// last role change time is now changeTime.
					SendAttendaceCreateEventToServerIfRequired(user, sessionInfo);
					FrontEventsHelper.FireRoleChanged(user, role, terminal);

					Log.Debug($@"Changed role for {user.Name}.");

					OnPersonalSessionRoleChanged(user, sessionInfo, isRemoteRequest);

					return PersonalSessions.SyncRevision;
				}
			}

			/// <summary>
			/// Local calls pass isRemoteRequest as false; sendSync comes from the caller.
			/// </summary>
			public override int? TryClosePersonalSessions(IDictionary<IUser, DateTime> personalSessions, ITerminal terminal, bool sendSync)
			{
				return TryClosePersonalSessions(personalSessions, terminal, sendSync, false);
			}

			private int? TryClosePersonalSessions(IDictionary<IUser, DateTime> personalSessions, ITerminal terminal, bool sendSync, bool isRemoteRequest)
			{
				lock (personalSessionsSyncObj)
				{
					// This is the singleton's own dictionary, not a copy, so the removals below
					// change the shared data that Save persists.
					var personalSessionsAll = PersonalSessions.UsersWithSessions;
					// Users without an open session are ignored; if none remain, the current
					// revision is returned as success.
					var personalSessionsOpened = personalSessions.Where(x => personalSessionsAll.ContainsKey(x.Key)).ToArray();

					if (personalSessionsOpened.Length == 0)
						return PersonalSessions.SyncRevision; // это не ошибка, а обновление данных. Важно, чтобы была возвращена текущая ревизия

					// Both time checks cover the whole batch before anything is sent or removed,
					// so one bad entry throws and leaves every session open.
					if (personalSessionsOpened.Any(x => personalSessionsAll[x.Key].OpenTime > x.Value))
						throw new BrarovoException(CommonLocalResources.PersonalSessionOpenDateLaterThanCloseDate);
					if (personalSessionsOpened.Any(x => personalSessionsAll[x.Key].LastRoleChangeTime > x.Value))
						throw new BrarovoException(CommonLocalResources.PersonalSessionLastRoleChangeDateLaterThanCloseDate);

					Log.Debug($@"Closing {personalSessionsOpened.Length} personal sessions...");
					// With sendSync the upload happens now; a service failure becomes a connection
					// error thrown before any session is removed.
					try
					{
						SendPersonalSessionClosedEventToServerIfRequired(personalSessionsOpened, sendSync);
					}
					catch (BrarovoServiceException ex)
					{
						throw new BrarovoException(CommonLocalResources.ConnectionError, ex);
					}

					var closedUsers = personalSessionsOpened.Select(pair => pair.Key).ToArray();
					// Снимаем карты подстановки, до того как закрыли сессию

					foreach (var personalSession in closedUsers)
					{
						// Substitution cards are removed before the close event fires and before
						// the session entry is removed.
						substitutionCardService.RemoveSubstitutionCard(personalSession);

						// Обязательно после снятия карт подстановок, иначе будут некорректные объекты в событиях об удалении карт
						FrontEventsHelper.FirePersonalSessionClosed(personalSession, personalSessionsAll[personalSession].OpenTime, personalSessionsAll[personalSession].Role, terminal);
						// Removal comes after the event because the event reads the session's open
						// time and role from this dictionary.
						personalSessionsAll.Remove(personalSession);
						Log.Debug($@"Personal session for user {personalSession.Name} ({personalSession.Id}) closed.");
					}
					// Saved once for the whole batch after all removals.
					PersonalSessions.Save();

					OnPersonalSessionsClosed(personalSessionsOpened.Select(x => x.Key), isRemoteRequest);

					return PersonalSessions.SyncRevision;
				}
			}

			#endregion

			/// <summary>
			/// Reads the shared dictionary under the session lock; without a session the time is
			/// the default value and the result is false.
			/// </summary>
			public override bool TryGetPersonalSessionOpenTime(IUser user, out DateTime openTime)
			{
				lock (personalSessionsSyncObj)
				{
					var sessionInfo = PersonalSessions.UsersWithSessions.TryGetValue(user);
					if (sessionInfo.IsEmpty)
					{
						openTime = default(DateTime);
						return false;
					}
					openTime = sessionInfo.Value.OpenTime;
					return true;
				}
			}

			/// <summary>
			/// Returns the session's role, which may be null for a session opened without one; the
			/// main role is used only when there is no session.
			/// </summary>
			public override IRole TryGetCurrentRole(IUser user)
			{
				lock (personalSessionsSyncObj)
				{
					var sessionInfo = PersonalSessions.UsersWithSessions.TryGetValue(user);
					return sessionInfo.IsEmpty
						? user.MainRole
						: sessionInfo.Value.Role;
				}
			}

			/// <summary>
			/// Does nothing unless attendance upload is enabled in the config service.
			/// </summary>
			private void SendAttendaceCreateEventToServerIfRequired(IUser user, PersonalSessionInfo sessionInfo)
			{
				if (!configService.SendAttendancesInfoToServer)
					return;

				// The attendance starts at the last role change time, which for a new session is
				// its open time; a null session role falls back to the main role.
				rmsUploadService.AddEntityToUpdateQueue(
					new EmployeeAttendanceCreator(
						Guid.NewGuid(),
						ObjectType.PersonalSession,
						Guid.NewGuid(),
						sessionInfo.LastRoleChangeTime,
						user.ConvertTo(),
						(sessionInfo.Role ?? user.MainRole).ConvertTo()
					)
				);
			}

			/// <summary>
			/// Builds one close event per session, using the close time from the pair and the start
			/// of the current role interval.
			/// </summary>
			private void SendPersonalSessionClosedEventToServerIfRequired(IEnumerable<KeyValuePair<IUser, DateTime>> sessions, bool sendSync)
			{
				if (!configService.SendAttendancesInfoToServer)
					return;

				var closedSessionEvents = sessions
					.Select(pair =>
					{
						var user = pair.Key;
						var lastSessionInfo = PersonalSessions.UsersWithSessions[user];

						// если роль сессии не указана, используется основная роль пользователя, затем роль на момент открытия сессии
						var role = lastSessionInfo.Role ?? user.MainRole ?? lastSessionInfo.UserRoleOnOpen;

						return new PersonalSessionClosedEvent(
							Guid.NewGuid(),
							null,
							pair.Value,
							UserActionEventType.PERSONAL_SESSION_CLOSE,
							user.ConvertTo(),
							null,
							null,
							null,
							substitutionCardService.GetSessionCloseComment(user),
							lastSessionInfo.LastRoleChangeTime,
							role.ConvertTo());
					});

				// Synchronous sending is what lets TryClosePersonalSessions report a failed upload
				// as a connection error; otherwise the events are queued.
				if (sendSync)
					rmsUploadService.SendEntitiesSync(closedSessionEvents);
				else
					rmsUploadService.AddEntitiesToUpdateQueue(closedSessionEvents);
			}

			/// <summary>
			/// Returns the stored settings or the default, which is null if PersonalSettingInfo is
			/// a reference type, for a user without settings.
			/// </summary>
			public override PersonalSettingInfo TryGetPersonalSettings(IUser user)
			{
				if (user == null)
					throw new ArgumentNullException(nameof(user));

				lock (personalSettingsSyncObj)
				{
					return PersonalSettings.UsersWithSettings.GetOrDefault(user);
				}
			}

			/// <summary>
			/// Saves under the settings lock and returns the settings revision.
			/// </summary>
			public override int? TrySavePersonalSettings(IUser user, PersonalSettingInfo settings)
			{
				if (user == null)
					throw new ArgumentNullException(nameof(user));

				if (settings == null)
					throw new ArgumentNullException(nameof(settings));

				lock (personalSettingsSyncObj)
				{
					// When the stored settings already equal the new ones by ==, nothing is saved
					// and the current revision is returned.
					if (PersonalSettings.UsersWithSettings.TryGetValue(user, out var currentSettings) && currentSettings == settings)
						// синхронизация ещё не успела обновиться после предыдущей попытки
						return PersonalSettings.SyncRevision;

					Log.Debug($@"Save personal settings for {user.Name} ({user.Id}).");

					PersonalSettings.UsersWithSettings[user] = settings;
					PersonalSettings.Save();
					return PersonalSettings.SyncRevision;
				}
			}

			/// <summary>
			/// Высокоуровневый метод репликации (получает IUser из идентификатора).
			/// </summary>
			public int? TrySavePersonalSettings(Guid userId, UserStartPage startPage, OrdersViewMode ordersView)
			{
				// Remote save by id; an unknown user is logged and yields null so the caller sees
				// a failure.
				var user = serverEntitiesManager.TryGet<IUser>(userId);
				if (user == null)
				{
					Log.Warn($@"Cannot save personal settings, user ({userId}) wasn't found. Probably server synchronization is outdated.");
					return null;
				}

				return TrySavePersonalSettings(user, new PersonalSettingInfo(startPage, ordersView));
			}
		}

		/// <summary>
		/// Serves terminals that are not the main cash: changes go to the remote service, and reads
		/// use local copies that also absorb the caller's own successful changes.
		/// </summary>
		private sealed class TerminalUserService : UserServiceInstanceBase
		{
			/// <summary>
			/// Задержка обновления локальной копии персональных сессий.
			/// </summary>
			private static readonly TimeSpan PersonalSessionsCopyUpdateDelay = TimeSpan.FromSeconds(3);
			/// <summary>
			/// Settings copies follow the source after one quiet second, sooner than the three
			/// seconds used for sessions.
			/// </summary>
			private static readonly TimeSpan PersonalSettingsCopyUpdateDelay = TimeSpan.FromSeconds(1);
			private readonly IRemoteUserService remoteService;
			private readonly object personalSessionsSyncObj = new object();
			/// <summary>
			/// Local mirror of the sessions; it holds both synchronized data and this terminal's
			/// own successful changes.
			/// </summary>
			private readonly IDictionary<IUser, PersonalSessionInfo> personalSessionsCopy;
			/// <summary>
			/// The revision that personalSessionsCopy reflects; synchronized data older than it is
			/// ignored.
			/// </summary>
			private int personalSessionsCopyRevision;
			private readonly object personalSettingsSyncObj = new object();
			private readonly IDictionary<IUser, PersonalSettingInfo> personalSettingsCopy;
			private int personalSettingsCopyRevision;

			public TerminalUserService(
				IFrontEntitiesManager frontEntitiesManager,
				IServerEntitiesManager serverEntitiesManager,
				PersonalSessions personalSessions,
				PersonalSettings personalSettings,
				ILog log) : base(serverEntitiesManager, personalSessions, personalSettings, log)
			{
				// Resolved from the DI container rather than injected, and used for every change
				// request.
				remoteService = DiHelper.Container.Resolve<IRemoteUserService>();

				personalSessionsCopy = new Dictionary<IUser, PersonalSessionInfo>(personalSessions.UsersWithSessions);
				// Throttle reloads the copy only after no change has arrived for three seconds, so
				// a burst of sync updates causes one reload.
				frontEntitiesManager
					.GetObserverableFor<PersonalSessions>()
					// очень важно ставить задержку - иначе при закрытии сессии могут начать появляться ошибки, что у пользователя нет сессии
					.Throttle(PersonalSessionsCopyUpdateDelay)
					.Subscribe(_ => OnPersonalSessionsSourceChanged());

				personalSettingsCopy = new Dictionary<IUser, PersonalSettingInfo>(personalSettings.UsersWithSettings);
				frontEntitiesManager
					.GetObserverableFor<PersonalSettings>()
					.Throttle(PersonalSettingsCopyUpdateDelay)
					.Subscribe(_ => OnPersonalSettingsSourceChanged());
			}

			/// <summary>
			/// Serves reads from the local copy, not from the synchronized singleton.
			/// </summary>
			public override IDictionary<IUser, PersonalSessionInfo> GetAllPersonalSessions()
			{
				lock (personalSessionsSyncObj)
				{
					return new Dictionary<IUser, PersonalSessionInfo>(personalSessionsCopy);
				}
			}

			/// <summary>
			/// Sends the open through the remote service and, on success, adds the session to the
			/// local copy at once instead of waiting for sync.
			/// </summary>
			public override int? TryOpenPersonalSession(IUser user, DateTime openTime, IRole role, ITerminal terminal)
			{
				lock (personalSessionsSyncObj)
				{
					// Already in the local copy: the call succeeds with the synchronized revision
					// and nothing is sent.
					if (personalSessionsCopy.ContainsKey(user))
						return PersonalSessions.SyncRevision; // синхронизация ещё не успела обновиться после предыдущей попытки

					int? result;
					try
					{
						// A connection failure is logged and yields null; other exceptions from
						// the remote call propagate.
						result = remoteService.TryOpenPersonalSession(user.Id, openTime, role?.Id, terminal?.Id);
					}
					catch (FrontConnectionException ex)
					{
						// не получилось, скорее всего, ошибка соединения
						Log.Warn($@"Cannot open personal session for {user.Name} ({user.Id}). {ex.Message}");
						return null;
					}
					if (result != null)
					{
						// The local record uses the main role as the role on open, while the
						// remote side may record the given role instead.
						var sessionInfo = new PersonalSessionInfo(openTime, role, user.MainRole);
						personalSessionsCopy.Add(user, sessionInfo);
						personalSessionsCopyRevision = result.Value;
						OnPersonalSessionOpened(user, sessionInfo, false);
					}
					return result;
				}
			}

			/// <summary>
			/// Forwards the role change and, on success, updates the local copy and takes the
			/// revision returned by the remote side.
			/// </summary>
			public override int? TryChangeRole(IUser user, DateTime changeTime, IRole role, ITerminal terminal)
			{
				lock (personalSessionsSyncObj)
				{
					if (!personalSessionsCopy.ContainsKey(user))
						return null;

					int? result;
					try
					{
						// The role must not be null here, because its Id is read directly.
						result = remoteService.TryChangeRole(user.Id, changeTime, role.Id, terminal?.Id);
					}
					catch (FrontConnectionException ex)
					{
						// не получилось, скорее всего, ошибка соединения
						Log.Warn($@"Cannot change role for {user.Name} ({user.Id}). {ex.Message}");
						return null;
					}
					if (result != null)
					{
						var sessionInfo = personalSessionsCopy[user].ChangeRole(role, changeTime);
						personalSessionsCopy[user] = sessionInfo;
						personalSessionsCopyRevision = result.Value;
						OnPersonalSessionRoleChanged(user, sessionInfo, false);
					}
					return result;
				}
			}

			/// <summary>
			/// Filters to sessions the local copy knows and sends only those ids and close times to
			/// the remote service.
			/// </summary>
			public override int? TryClosePersonalSessions(IDictionary<IUser, DateTime> personalSessions, ITerminal terminal, bool sendSync)
			{
				lock (personalSessionsSyncObj)
				{
					// If the local copy holds none of the users, the synchronized revision is
					// returned as success without a remote call.
					var personalSessionsOpened = personalSessions.Where(session => personalSessionsCopy.ContainsKey(session.Key)).ToArray();
					if (personalSessionsOpened.Length == 0)
						return PersonalSessions.SyncRevision; // это не ошибка, а обновление данных. Важно, чтобы была возвращена текущая ревизия

					int? result;
					try
					{
						// Users are sent as ids with their close times; the terminal id is null
						// when no terminal is given.
						result = remoteService.TryClosePersonalSessions(personalSessionsOpened.Select(session => new KeyValuePair<Guid, DateTime>(session.Key.Id, session.Value)).ToArray(), terminal?.Id);
					}
					catch (FrontConnectionException ex)
					{
						Log.Warn(@"Cannot close personal sessions. " + ex.Message);
						return null;
					}
					if (result != null)
					{
						// On success the closed users leave the local copy and the copy's revision
						// becomes the one returned.
						personalSessionsCopy.RemoveRange(personalSessionsOpened.Select(session => session.Key));
						personalSessionsCopyRevision = result.Value;
						OnPersonalSessionsClosed(personalSessionsOpened.Select(s => s.Key), false);
					}
					return result;
				}
			}

			/// <summary>
			/// Same contract as the main cash version, but read from the local copy.
			/// </summary>
			public override bool TryGetPersonalSessionOpenTime(IUser user, out DateTime openTime)
			{
				lock (personalSessionsSyncObj)
				{
					var sessionInfo = personalSessionsCopy.TryGetValue(user);
					if (sessionInfo.IsEmpty)
					{
						openTime = default(DateTime);
						return false;
					}
					openTime = sessionInfo.Value.OpenTime;
					return true;
				}
			}

			public override IRole TryGetCurrentRole(IUser user)
			{
				lock (personalSessionsSyncObj)
				{
					var sessionInfo = personalSessionsCopy.TryGetValue(user);
					return sessionInfo.IsEmpty
						? user.MainRole
						: sessionInfo.Value.Role;
				}
			}

			/// <summary>
			/// Вызывается, когда произошли изменения в исходных сессиях.
			/// </summary>
			private void OnPersonalSessionsSourceChanged()
			{
				// Reloads the local copy from the synchronized singleton unless the copy already
				// reflects a newer revision.
				lock (personalSessionsSyncObj)
				{
					var sessionCopySessionRevision = PersonalSessions.SyncRevision;
					// Example: a local open returned revision 42, so the copy revision is 42; a
					// sync at revision 41 is skipped, while one at 42 or above replaces the copy.
					if (sessionCopySessionRevision < personalSessionsCopyRevision)
						// локальная копия новее синхронизированных данных
						return;

					var copy = new Dictionary<IUser, PersonalSessionInfo>(PersonalSessions.UsersWithSessions);
					// The difference between the old copy and the new data becomes the change
					// event, so observers learn about sessions changed on other terminals.
					var difference = PersonalSessionsChangedEventArgs.Diff(personalSessionsCopy, copy, true);

					// обновляем локальную копию
					personalSessionsCopy.Set(copy);

					// The event is raised after the copy is replaced, so observers reading
					// sessions see the new state.
					OnPersonalSessionsChanged(difference);
					personalSessionsCopyRevision = sessionCopySessionRevision;
				}
			}

			/// <summary>
			/// Вызывается когда произошли изменения в исходных настройках.
			/// </summary>
			private void OnPersonalSettingsSourceChanged()
			{
				// Same revision guard as for sessions, but no change event is raised for settings.
				lock (personalSettingsSyncObj)
				{
					var sessionCopySessionRevision = PersonalSettings.SyncRevision;
					if (sessionCopySessionRevision < personalSettingsCopyRevision)
						return;

					var copy = new Dictionary<IUser, PersonalSettingInfo>(PersonalSettings.UsersWithSettings);
					personalSettingsCopy.Set(copy);
					personalSettingsCopyRevision = sessionCopySessionRevision;
				}
			}

			/// <summary>
			/// Reads the local settings copy under the settings lock; a user without settings gets
			/// the default value.
			/// </summary>
			public override PersonalSettingInfo TryGetPersonalSettings(IUser user)
			{
				if (user == null)
					throw new ArgumentNullException(nameof(user));

				lock (personalSettingsSyncObj)
				{
					return personalSettingsCopy.GetOrDefault(user);
				}
			}

			/// <summary>
			/// Sends the settings through the remote service and, on success, stores them in the
			/// local copy with the returned revision.
			/// </summary>
			public override int? TrySavePersonalSettings(IUser user, PersonalSettingInfo settings)
			{
				if (user == null)
					throw new ArgumentNullException(nameof(user));

				if (settings == null)
					throw new ArgumentNullException(nameof(settings));

				lock (personalSettingsSyncObj)
				{
					// Equal settings by == are not sent again; the synchronized settings revision
					// is returned as success.
					if (personalSettingsCopy.TryGetValue(user, out var currentSettings) && currentSettings == settings)
						return PersonalSettings.SyncRevision; // синхронизация ещё не успела обновиться после предыдущей попытки

					int? result;
					try
					{
						result = remoteService.TrySavePersonalSettings(user.Id, settings.StartPage, settings.OrdersView);
					}
					catch (FrontConnectionException ex)
					{
						Log.Warn($@"Cannot set personal settings for {user.Name} ({user.Id}). {ex.Message}");
						return null; // не получилось, скорее всего, ошибка соединения
					}
					if (result != null)
					{
						// The copy is updated at once so TryGetPersonalSettings returns the new
						// values before sync arrives.
						personalSettingsCopy[user] = settings;
						personalSettingsCopyRevision = result.Value;
					}
					return result;
				}
			}
		}

		#endregion
	}
}
