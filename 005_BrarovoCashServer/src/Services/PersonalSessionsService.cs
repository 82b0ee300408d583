/*
 * Tracks employee personal sessions (open, role change, close) and answers permission checks
 * against each user's current session role. Init picks one implementation. On the main cash,
 * changes go straight to the persisted PersonalSessions singleton under a lock, are sent to the
 * server as attendance events, and raise front events. On a terminal, each change is forwarded to
 * the main cash through IRemotePersonalSessionsService and applied to a local copy only after a
 * sync revision comes back. Both publish changes through the shared SessionsChanged stream. Init
 * must run before the public members are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using log4net;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Sync;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Common;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Attributes.JetBrains;
using CanBeNullAttribute = Brarovo.Framework.Attributes.JetBrains.CanBeNullAttribute;

namespace Brarovo.CashServer.Services
{
/// <summary>
/// Сервис смен сотрудников.
/// </summary>
sealed class PersonalSessionsService : ServiceBase, IPersonalSessionsService, IInitable, IDisposable, IRemotePersonalSessionsService
{
#region Private fields

/// <summary>
/// Assigned only in Init and null until then. Only Dispose and TryExecuteMainCashFunction check for
/// null; the other public members dereference it directly.
/// </summary>
private PersonalSessionsServiceInstanceBase serviceInstance;

#endregion

#region Constructors

public PersonalSessionsService()
: base(null)
{
}

#endregion

/// <summary>
/// The main-cash or terminal choice is made once, here. Both implementations wrap the same front
/// PersonalSessions singleton.
/// </summary>
public void Init()
{
var sessions = ServiceFactory.Instance.FrontEntities.GetSingleton<Brarovo.CashServer.Data.PersonalSessions>();
serviceInstance = Services.MainCash.IsMainCash
? (PersonalSessionsServiceInstanceBase)new MainCashPersonalSessionsService(sessions, Log)
: new TerminalPersonalSessionsService(sessions, Log);
}

#region PersonalSessionsServiceInstanceBase class

/// <summary>
/// Holds the state shared by both implementations: the change stream, a cached StrictScheduleCheck
/// value, and the settings subscription that Dispose releases.
/// </summary>
private abstract class PersonalSessionsServiceInstanceBase : IDisposable
{
#region Protected fields

protected readonly ILog Log;

protected readonly IPersonalSessions Sessions;

#endregion

#region Protected methods

protected PersonalSessionsServiceInstanceBase(IPersonalSessions sessions, ILog log)
{
if (sessions == null)
{
throw new ArgumentNullException(nameof(sessions));
}
if (log == null)
{
throw new ArgumentNullException(nameof(log));
}

Log = log;
Sessions = sessions;
// Drops empty change sets, such as a refresh diff with no differences. Publish().RefCount() lets
// all observers share one subscription to the subject.
SessionsChanged = sessionsChanged.Where(args => !args.IsEmpty).Publish().RefCount();
// The setting is cached so that SalarySettingsChanged reacts only to real transitions, not to
// every save of the settings entity.
currentStrictScheduleCheck = Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck;
subscription = MVCFramework.ServerEntityChanged<ISalarySettings>.Observable.Subscribe(SalarySettingsChanged);
}

/// <summary>
/// Only a false-to-true transition calls BecomeStrictScheduleCheck. A true-to-false change, or a
/// save that leaves the flag unchanged, only updates the cache or returns.
/// </summary>
private void SalarySettingsChanged(EntityChangedEventArgs<ISalarySettings> e)
{
if (currentStrictScheduleCheck == e.Entity.StrictScheduleCheck)
{
return;
}
currentStrictScheduleCheck = e.Entity.StrictScheduleCheck;
if (currentStrictScheduleCheck)
{
BecomeStrictScheduleCheck();
}
}

/// <summary>
/// The base version locks the UI. The main-cash override then assigns roles to sessions that have
/// none.
/// </summary>
protected virtual void BecomeStrictScheduleCheck()
{
Controller.ViewManager.LockUI();
}

protected void OnSessionOpened(IUser user, PersonalSessionInfo sessionInfo, bool isRemoteRequest)
{
OnSessionsChanged(PersonalSessionsChangedEventArgs.SessionOpened(user, sessionInfo, isRemoteRequest));
}

protected void OnSessionRoleChanged(IUser user, PersonalSessionInfo sessionInfo, bool isRemoteRequest)
{
OnSessionsChanged(PersonalSessionsChangedEventArgs.SessionRoleChanged(user, sessionInfo, isRemoteRequest));
}

protected void OnSessionsClosed(IEnumerable<IUser> users, bool isRemoteRequest)
{
OnSessionsChanged(PersonalSessionsChangedEventArgs.SessionsClosed(users, isRemoteRequest));
}

/// <summary>
/// Subject delivers OnNext synchronously. Callers invoke this inside their lock, so observers run
/// while that lock is held.
/// </summary>
protected void OnSessionsChanged(PersonalSessionsChangedEventArgs eventArgs)
{
sessionsChanged.OnNext(eventArgs);
}

#endregion

#region Public methods and operators

public abstract IDictionary<IUser, PersonalSessionInfo> GetAllSessions();

public abstract bool TryGetSessionOpenTime(IUser user, out DateTime openTime);

public abstract IRole GetCurrentRole(IUser user);

/// <summary>
/// Open, close and role change return the sessions' sync revision on success and null when the
/// operation could not be carried out.
/// </summary>
public abstract int? TryOpenSession(IUser user, DateTime openTime, IRole role,
[CanBeNull] ITerminal terminal);

public abstract int? TryCloseSessions(IDictionary<IUser, DateTime> sessions, [CanBeNull] ITerminal terminal,
bool sendSync);

public abstract int? TryChangeRole(IUser user, DateTime changeTime, IRole role, [CanBeNull] ITerminal terminal);

#endregion

#region IDisposable members

public void Dispose()
{
subscription.Dispose();
}

#endregion

#region Public properties

public IObservable<PersonalSessionsChangedEventArgs> SessionsChanged { get; }

#endregion

#region Private fields

readonly Subject<PersonalSessionsChangedEventArgs> sessionsChanged = new Subject<PersonalSessionsChangedEventArgs>();
private bool currentStrictScheduleCheck;
private readonly IDisposable subscription;

#endregion
}

#endregion

#region MainCashPersonalSessionsService class

private sealed class MainCashPersonalSessionsService : PersonalSessionsServiceInstanceBase
{
#region Constructors and destructor

public MainCashPersonalSessionsService(IPersonalSessions sessions, ILog log)
: base(sessions, log)
{
}

#endregion

#region Protected methods

/// <summary>
/// Strict checking treats a session without a role as having no permissions (see the private
/// Allowed). So every open session with a null role gets a role here when exactly one is available
/// at the current time. Take(2) is enough to tell "exactly one" from "several". Example: a user
/// whose only available role is Cashier gets Cashier. A user with Cashier and Waiter, or with none,
/// is left as is. GetAllSessions returns a copy, so TryChangeRole can modify the sessions during
/// the loop.
/// </summary>
protected override void BecomeStrictScheduleCheck()
{
base.BecomeStrictScheduleCheck();
var currentTime = DateTime.Now;
GetAllSessions().Where(s => s.Value.Role == null)
.Select(s => new
{
user = s.Key,
roles = s.Key.GetAvailableRoles(currentTime).Take(2).ToList()
})
.Where(s => s.roles.Count == 1)
.ForEach(s => TryChangeRole(s.user, currentTime, s.roles[0], Services.LocalDevices.LocalTerminal));
}

#endregion

#region Public methods and operators

/// <summary>
/// Returns a copy taken under the lock, so callers can enumerate it while sessions change.
/// </summary>
public override IDictionary<IUser, PersonalSessionInfo> GetAllSessions()
{
lock (syncObj)
{
return new Dictionary<IUser, PersonalSessionInfo>(Sessions.UsersWithSessions);
}
}

/// <summary>
/// Entry point for terminal requests. An unknown user aborts with null. An unknown role or terminal
/// is only logged, and the session still opens with a null role or terminal.
/// </summary>
public int? TryOpenSession(Guid userId, DateTime openTime, Guid? roleId, Guid? terminalId)
{
var user = Services.ServerEntities.TryGet<IUser>(userId);
if (user == null)
{
Log.WarnFormat(
"Cannot open personal session, user {0} wasn't found. Probably server synchronization is outdated.",
userId);
return null;
}
var role = roleId == null ? null : Services.ServerEntities.TryGet<IRole>(roleId.Value);
if (role == null && roleId != null)
{
Log.WarnFormat(
"Cannot open personal session, role {0} wasn't found. Probably server synchronization is outdated.",
roleId.Value);
}
var terminal = terminalId == null ? null : Services.ServerEntities.TryGet<ITerminal>(terminalId.Value);
if (terminal == null && terminalId != null)
{
Log.WarnFormat(
"Cannot open personal session, terminal {0} wasn't found. Probably server synchronization is outdated.",
terminalId.Value);
}
return TryOpenSession(user, openTime, role, terminal, true);
}

public override int? TryOpenSession(IUser user, DateTime openTime, IRole role, ITerminal terminal)
{
return TryOpenSession(user, openTime, role, terminal, false);
}

/// <summary>
/// Returns a non-nullable revision, so on the main cash an open reports success unless it throws.
/// Opening an already open session changes nothing and returns the current revision.
/// </summary>
private int TryOpenSession(IUser user, DateTime openTime, IRole role, ITerminal terminal, bool isRemoteRequest)
{
lock (syncObj)
{
if (Sessions.UsersWithSessions.ContainsKey(user))
{
return Sessions.SyncRevision;
}
Log.DebugFormat("Opening personal session for {0} ({1}) with role {2} at {3}",
user.Name, user.Id, role == null ? "<null>" : role.Name, openTime);
// The third argument falls back to the user's main role when no role is given. The close event
// later uses it as the last fallback role.
var sessionInfo = new PersonalSessionInfo(openTime, role, role ?? user.MainRole);
Sessions.UsersWithSessions[user] = sessionInfo;
// Saved before the front event, the attendance event and SessionsChanged, so observers see the
// persisted state.
Sessions.Save();
FrontEventsHelper.FirePersonalSessionOpened(user, role, terminal);
SendAttendaceCreateEventToServerIfRequired(user, sessionInfo);
Log.DebugFormat("Opened personal session for {0}", user.Name);
OnSessionOpened(user, sessionInfo, isRemoteRequest);
return Sessions.SyncRevision;
}
}

/// <summary>
/// Unlike opening, a missing role returns null, because a role change needs a target role.
/// </summary>
public int? TryChangeRole(Guid userId, DateTime changeTime, Guid roleId, Guid? terminalId)
{
var user = Services.ServerEntities.TryGet<IUser>(userId);
if (user == null)
{
Log.WarnFormat(
"Cannot change role, user {0} wasn't found. Probably server synchronization is outdated.",
userId);
return null;
}
var role = Services.ServerEntities.TryGet<IRole>(roleId);
if (role == null)
{
Log.WarnFormat(
"Cannot change role, role {0} wasn't found. Probably server synchronization is outdated.",
roleId);
return null;
}
var terminal = terminalId == null ? null : Services.ServerEntities.TryGet<ITerminal>(terminalId.Value);
if (terminal == null && terminalId != null)
{
Log.WarnFormat(
"Cannot change role, terminal {0} wasn't found. Probably server synchronization is outdated.",
terminalId.Value);
}
return TryChangeRole(user, changeTime, role, terminal, true);
}

public override int? TryChangeRole(IUser user, DateTime changeTime, IRole role, ITerminal terminal)
{
return TryChangeRole(user, changeTime, role, terminal, false);
}

/// <summary>
/// No open session gives null. A change time earlier than the open time or the last role change
/// throws. Example: opened 10:00, role changed 12:00, a change at 11:00 throws.
/// </summary>
private int? TryChangeRole(IUser user, DateTime changeTime, IRole role, ITerminal terminal, bool isRemoteRequest)
{
lock (syncObj)
{
PersonalSessionInfo sessionInfo;
if (!Sessions.UsersWithSessions.TryGetValue(user, out sessionInfo))
{
return null;
}
if (sessionInfo.OpenTime > changeTime)
{
throw new BrarovoException(CommonLocalResources.PersonalSessionOpenDateLaterThanRoleChangeDate);
}
if (sessionInfo.LastRoleChangeTime > changeTime)
{
throw new BrarovoException(CommonLocalResources.PersonalSessionLastRoleChangeDateLaterThanRoleChangeDate);
}
Log.DebugFormat("Changing role to {0} ({1}) for personal session of user {2} ({3}) at {4}",
role.Name, role.Id, user.Name, user.Id, changeTime);
// Closes the old role's attendance period at changeTime. This must run before the dictionary entry
// is replaced, because the close event reads the session's current role from Sessions.
SendPersonalSessionClosedEventToServerIfRequired(
new Dictionary<IUser, DateTime>
{
{user, changeTime}
},
false);

sessionInfo = sessionInfo.ChangeRole(role, changeTime);
Sessions.UsersWithSessions[user] = sessionInfo;
Sessions.Save();
// Then a new attendance is opened for the new role, stamped with the updated LastRoleChangeTime.
SendAttendaceCreateEventToServerIfRequired(user, sessionInfo);
FrontEventsHelper.FireRoleChanged(user, role, terminal);
Log.DebugFormat("Changed role for {0}", user.Name);
OnSessionRoleChanged(user, sessionInfo, isRemoteRequest);
return Sessions.SyncRevision;
}
}

/// <summary>
/// One unknown user aborts the whole batch with null, and nothing is closed. Two ids that resolve
/// to the same user make Dictionary.Add throw ArgumentException. Remote closes pass sendSync false,
/// so their events are queued.
/// </summary>
public int? TryCloseSessions(IEnumerable<KeyValuePair<Guid, DateTime>> sessions, Guid? terminalId)
{
var sessionsToClose = new Dictionary<IUser, DateTime>();
foreach (var session in sessions)
{
var sessionUser = Services.ServerEntities.TryGet<IUser>(session.Key);
if (sessionUser == null)
{
Log.WarnFormat(
"Cannot close personal session, user {0} wasn't found. Probably server synchronization is outdated.",
session.Key);
return null;
}
sessionsToClose.Add(sessionUser, session.Value);
}
var terminal = terminalId == null ? null : Services.ServerEntities.TryGet<ITerminal>(terminalId.Value);
if (terminal == null && terminalId != null)
{
Log.WarnFormat(
"Cannot close personal session, terminal {0} wasn't found. Probably server synchronization is outdated.",
terminalId.Value);
}
return TryCloseSessions(sessionsToClose, terminal, false, true);
}

public override int? TryCloseSessions(IDictionary<IUser, DateTime> sessions, ITerminal terminal, bool sendSync)
{
return TryCloseSessions(sessions, terminal, sendSync, false);
}

/// <summary>
/// Users without an open session are skipped. If none remain, the current revision is returned.
/// Both date checks cover every pair before any change is made, so a bad pair closes nothing.
/// </summary>
private int? TryCloseSessions(IDictionary<IUser, DateTime> sessions, ITerminal terminal, bool sendSync,
bool isRemoteRequest)
{
lock (syncObj)
{
var currentUsers = Sessions.UsersWithSessions;
var usersSessionTime =
sessions.Where(x => currentUsers.ContainsKey(x.Key))
.ToArray();
if (usersSessionTime.Length == 0)
{
return Sessions.SyncRevision;
}
if (usersSessionTime.Any(x => currentUsers[x.Key].OpenTime > x.Value))
{
throw new BrarovoException(CommonLocalResources.PersonalSessionOpenDateLaterThanCloseDate);
}
if (usersSessionTime.Any(x => currentUsers[x.Key].LastRoleChangeTime > x.Value))
{
throw new BrarovoException(CommonLocalResources.PersonalSessionLastRoleChangeDateLaterThanCloseDate);
}
Log.DebugFormat("Closing {0} personal sessions...", usersSessionTime.Length);
try
{
// This must precede removal because the event builder reads each session from Sessions. With
// sendSync, a BrarovoServiceException surfaces as a ConnectionError and no session is removed.
SendPersonalSessionClosedEventToServerIfRequired(usersSessionTime, sendSync);
}
catch (BrarovoServiceException e)
{
throw new BrarovoException(CommonLocalResources.ConnectionError, e);
}
// currentUsers is the live persisted dictionary. Each session's open time and role are read before
// Remove, and Save runs once after the loop.
foreach (var user in usersSessionTime.Select(pair => pair.Key))
{
Services.SubstitutionCards.RemoveSubstitutionCard(user);
FrontEventsHelper.FirePersonalSessionClosed(user, currentUsers[user].OpenTime, currentUsers[user].Role, terminal);
currentUsers.Remove(user);
Log.DebugFormat("Personal session for user {0} ({1}) closed", user.Name, user.Id);
}
Sessions.Save();
OnSessionsClosed(usersSessionTime.Select(x => x.Key), isRemoteRequest);
return Sessions.SyncRevision;
}
}

/// <summary>
/// The extension TryGetValue returns an optional. Its IsEmpty marks that the user has no session.
/// </summary>
public override bool TryGetSessionOpenTime(IUser user, out DateTime openTime)
{
lock (syncObj)
{
var maybeSessionInfo = Sessions.UsersWithSessions.TryGetValue(user);
if (maybeSessionInfo.IsEmpty)
{
openTime = default(DateTime);
return false;
}
openTime = maybeSessionInfo.Value.OpenTime;
return true;
}
}

/// <summary>
/// With no session the user's main role is returned. With a session the session role is returned,
/// which is null if the session was opened without a role.
/// </summary>
public override IRole GetCurrentRole(IUser user)
{
lock (syncObj)
{
var maybeSessionInfo = Sessions.UsersWithSessions.TryGetValue(user);
return maybeSessionInfo.IsEmpty ? user.MainRole : maybeSessionInfo.Value.Role;
}
}
#endregion

#region Private fields

private readonly object syncObj = new object();

#endregion

#region Private methods

/// <summary>
/// Does nothing unless SendAttendancesInfoToServer is set. Otherwise it queues a new attendance
/// record, using the session role or, if that is null, the user's main role.
/// </summary>
private static void SendAttendaceCreateEventToServerIfRequired(IUser user, PersonalSessionInfo sessionInfo)
{
if (!Services.Config.SendAttendancesInfoToServer)
{
return;
}
var employeeAttendance = new EmployeeAttendanceCreator(
Guid.NewGuid(),
ObjectType.PersonalSession,
Guid.NewGuid(),
sessionInfo.LastRoleChangeTime,
user.ConvertTo(),
(sessionInfo.Role ?? user.MainRole).ConvertTo());
Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(employeeAttendance);
}

/// <summary>
/// The role falls back from the session role to the user's main role, then to the role recorded at
/// open. sendSync chooses an immediate send over the update queue.
/// </summary>
private void SendPersonalSessionClosedEventToServerIfRequired(IEnumerable<KeyValuePair<IUser, DateTime>> sessions,
bool sendSync)
{
if (!Services.Config.SendAttendancesInfoToServer)
{
return;
}
var personalSessionEvents = sessions.Select(pair =>
{
var user = pair.Key;
var sessionInfo = Sessions.UsersWithSessions[user];
var userRole = sessionInfo.Role ?? user.MainRole ?? sessionInfo.UserRoleOnOpen;
return new PersonalSessionClosedEvent(
Guid.NewGuid(),
null,
pair.Value,
UserActionEventType.PERSONAL_SESSION_CLOSE,
user.ConvertTo(),
null,
null,
null,
Services.SubstitutionCards.GetSessionCloseComment(user),
sessionInfo.LastRoleChangeTime,
userRole.ConvertTo());
});
if (sendSync)
{
Services.CashServer.UpdateTasksQueueManager.SendEntitiesSync(personalSessionEvents);
}
else
{
Services.CashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(personalSessionEvents);
}
}
#endregion
}

#endregion

#region TerminalPersonalSessionsService class

/// <summary>
/// Keeps a local copy of the sessions. The copy changes only when the main cash returns a revision,
/// and it is reconciled from the front singleton once that singleton has caught up.
/// </summary>
private sealed class TerminalPersonalSessionsService : PersonalSessionsServiceInstanceBase
{
#region Constructors and destructor

public TerminalPersonalSessionsService(IPersonalSessions sessions, ILog log)
: base(sessions, log)
{
sessionsCopy = new Dictionary<IUser, PersonalSessionInfo>(sessions.UsersWithSessions);
remoteService = SyncFacade.Instance.ServiceLocator.Get<IRemotePersonalSessionsService>();
// Throttle collapses a burst of singleton changes into one refresh, fired 3 seconds after the last
// change.
MVCFramework.FrontEntityChanged<IPersonalSessions>.Observable
.Throttle(SessionsCopyUpdateDelay)
.Subscribe(_ => OnSessionsSourceChanged());
}

#endregion

#region Public methods and operators

public override IDictionary<IUser, PersonalSessionInfo> GetAllSessions()
{
lock (syncObj)
{
return new Dictionary<IUser, PersonalSessionInfo>(sessionsCopy);
}
}

/// <summary>
/// An already open session returns the local singleton's revision without a remote call. A
/// FrontConnectionException is logged and gives null, and the copy stays unchanged.
/// </summary>
public override int? TryOpenSession(
IUser user, DateTime openTime, IRole role, [CanBeNull] ITerminal terminal)
{
lock (syncObj)
{
if (sessionsCopy.ContainsKey(user))
{
return Sessions.SyncRevision;
}
int? syncRevision;
try
{
syncRevision = remoteService.TryOpenSession(user.Id, openTime, role?.Id, terminal?.Id);
}
catch (FrontConnectionException e)
{
Log.WarnFormat("Cannot open session for {0} ({1})\n{2}", user.Name, user.Id, e);
return null;
}
if (syncRevision != null)
{
var sessionInfo = new PersonalSessionInfo(openTime, role, user.MainRole);
sessionsCopy.Add(user, sessionInfo);
// Recording the returned revision lets OnSessionsSourceChanged ignore singleton data older than
// this local change.
sessionsCopyRevision = syncRevision.Value;
OnSessionOpened(user, sessionInfo, false);
}
return syncRevision;
}
}

public override int? TryChangeRole(IUser user, DateTime changeTime, IRole role, ITerminal terminal)
{
lock (syncObj)
{
if (!sessionsCopy.ContainsKey(user))
{
return null;
}
int? syncRevision;
try
{
syncRevision = remoteService.TryChangeRole(user.Id, changeTime, role.Id, terminal?.Id);
}
catch (FrontConnectionException e)
{
Log.WarnFormat("Cannot change role for {0} ({1})\n{2}", user.Name, user.Id, e);
return null;
}
if (syncRevision != null)
{
var sessionInfo = sessionsCopy[user].ChangeRole(role, changeTime);
sessionsCopy[user] = sessionInfo;
sessionsCopyRevision = syncRevision.Value;
OnSessionRoleChanged(user, sessionInfo, false);
}
return syncRevision;
}
}

/// <summary>
/// Only sessions present in the local copy are sent. sendSync is not passed on, and the remote
/// close on the main cash queues its events.
/// </summary>
public override int? TryCloseSessions(IDictionary<IUser, DateTime> sessions, ITerminal terminal, bool sendSync)
{
lock (syncObj)
{
var sessionsToClose =
sessions.Where(session => sessionsCopy.ContainsKey(session.Key))
.ToArray();
if (sessionsToClose.Length == 0)
{
return Sessions.SyncRevision;
}
int? syncRevision;
try
{
syncRevision = remoteService.TryCloseSessions(
sessionsToClose.Select(session => new KeyValuePair<Guid, DateTime>(session.Key.Id, session.Value))
.ToArray(),
terminal?.Id);
}
catch (FrontConnectionException e)
{
Log.WarnFormat("Cannot close sessions. {0}", e.Message);
return null;
}
if (syncRevision != null)
{
sessionsCopy.RemoveRange(sessionsToClose.Select(session => session.Key));
sessionsCopyRevision = syncRevision.Value;
OnSessionsClosed(sessionsToClose.Select(s => s.Key), false);
}
return syncRevision;
}
}

public override bool TryGetSessionOpenTime(IUser user, out DateTime openTime)
{
lock (syncObj)
{
var maybeSessionInfo = sessionsCopy.TryGetValue(user);
if (maybeSessionInfo.IsEmpty)
{
openTime = default(DateTime);
return false;
}
openTime = maybeSessionInfo.Value.OpenTime;
return true;
}
}

public override IRole GetCurrentRole(IUser user)
{
lock (syncObj)
{
var maybeSessionInfo = sessionsCopy.TryGetValue(user);
return maybeSessionInfo.IsEmpty ? user.MainRole : maybeSessionInfo.Value.Role;
}
}

#endregion

#region Private fields

private readonly object syncObj = new object();

private readonly IDictionary<IUser, PersonalSessionInfo> sessionsCopy;

private readonly IRemotePersonalSessionsService remoteService;
private int sessionsCopyRevision;

#endregion

#region Private methods

/// <summary>
/// Example: a local open returned revision 12 while the singleton is still at 11, so the copy is
/// kept. Once the singleton reaches 12 or higher, the copy is replaced and the differences are
/// published. A diff with no changes is dropped by SessionsChanged.
/// </summary>
private void OnSessionsSourceChanged()
{
lock (syncObj)
{
var currentRevision = Sessions.SyncRevision;
if (currentRevision < sessionsCopyRevision)
{
//Если местный снимок свежее, то не обновляемся с сервера.
return;
}

var currentSessions = new Dictionary<IUser, PersonalSessionInfo>(Sessions.UsersWithSessions);
var diff = PersonalSessionsChangedEventArgs.Diff(sessionsCopy, currentSessions, true);
sessionsCopy.Set(currentSessions);
OnSessionsChanged(diff);
sessionsCopyRevision = currentRevision;
}
}

#endregion

#region Private constants

private static readonly TimeSpan SessionsCopyUpdateDelay = TimeSpan.FromSeconds(3);

#endregion
}

#endregion

#region Public methods and operators

/// <summary>
/// A user has a session exactly when an open time can be found for them.
/// </summary>
public bool Has(IUser user)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
return serviceInstance.TryGetSessionOpenTime(user, out _);
}

public IDictionary<IUser, PersonalSessionInfo> GetAllSessions()
{
return serviceInstance.GetAllSessions();
}

/// <summary>
/// On the main cash this is true unless an exception is thrown. On a terminal it is false when the
/// main cash is unreachable or returns null.
/// </summary>
public bool Open(IUser user, DateTime date, IRole role)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
return serviceInstance.TryOpenSession(user, date, role, Services.LocalDevices.LocalTerminal) != null;
}

/// <summary>
/// An empty batch succeeds without touching the implementation.
/// </summary>
public bool Close(IDictionary<IUser, DateTime> sessionsToClose, bool sendSync)
{
if (sessionsToClose == null)
{
throw new ArgumentNullException(nameof(sessionsToClose));
}
if (sessionsToClose.Count == 0)
{
return true;
}
return serviceInstance.TryCloseSessions(sessionsToClose, Services.LocalDevices.LocalTerminal, sendSync) != null;
}

/// <summary>
/// A null user makes the dictionary initializer throw ArgumentNullException.
/// </summary>
public bool Close(IUser user, DateTime date, bool sendSync)
{
var usersToCloseSessions = new Dictionary<IUser, DateTime>
{
{user, date}
};
return Close(usersToCloseSessions, sendSync);
}

public bool ChangeRole(IUser user, DateTime changeTime, IRole role)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
if (role == null)
{
throw new ArgumentNullException(nameof(role));
}
return serviceInstance.TryChangeRole(user, changeTime, role, Services.LocalDevices.LocalTerminal) != null;
}

/// <summary>
/// A user without a session gets the current time rather than an error.
/// </summary>
public DateTime GetStartDate(IUser user)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
DateTime openTime;
return !serviceInstance.TryGetSessionOpenTime(user, out openTime) ? DateTime.Now : openTime;
}

public IRole GetCurrentRole(IUser user)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}

// Plugin-only users always use their main role, whether or not a session exists.
if (user.OnlyForPlugins)
{
return user.MainRole;
}

return serviceInstance.GetCurrentRole(user);
}

public IEnumerable<IUser> GetUsers()
{
return GetAllSessions().Keys;
}

/// <summary>
/// serviceInstance is read on each access, so subscribe only after Init.
/// </summary>
public IObservable<PersonalSessionsChangedEventArgs> SessionsChanged => serviceInstance.SessionsChanged;

public bool Allowed(IUser user, Permission permission)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
if (permission == null)
{
throw new ArgumentNullException(nameof(permission));
}
return Allowed(user, role => user.Allowed(permission, role));
}

public bool Allowed(IUser user, params Permission[] permissions)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
if (permissions == null)
{
throw new ArgumentNullException(nameof(permissions));
}
return Allowed(user, role => permissions.All(p => user.Allowed(p, role)));
}

/// <summary>
/// Checks the given role directly and ignores sessions and the strict-schedule setting. With no
/// permissions, All gives true and Any gives false.
/// </summary>
public bool Allowed(IUser user, IRole role, PermissionsCheckMode checkMode, params Permission[] permissions)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
if (permissions == null)
{
throw new ArgumentNullException(nameof(permissions));
}
var checks = permissions.Select(p => user.Allowed(p, role));
switch (checkMode)
{
case PermissionsCheckMode.All:
return checks.All(x => x);
case PermissionsCheckMode.Any:
return checks.Any(x => x);
default:
throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
}
}

/// <summary>
/// With an empty permission array, Any yields false.
/// </summary>
public bool AllowedAny(IUser user, params Permission[] permissions)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
if (permissions == null)
{
throw new ArgumentNullException(nameof(permissions));
}
return Allowed(user, role => permissions.Any(p => user.Allowed(p, role)));
}

public bool AllowedAny(IUser user, IEnumerable<Permission> permissions)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
if (permissions == null)
{
throw new ArgumentNullException(nameof(permissions));
}
return Allowed(user, role => permissions.Any(p => user.Allowed(p, role)));
}

/// <summary>
/// The setting is read fresh on every call, not taken from the cache in the base class. When strict
/// checking is off, the check runs with a null role. When it is on, the session role is used; a
/// session without a role denies everything, while a user without a session falls back to the main
/// role.
/// </summary>
private bool Allowed(IUser user, Func<IRole, bool> check)
{
var strictScheduleCheck = Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck;
var role = strictScheduleCheck ? GetCurrentRole(user) : null;
if (strictScheduleCheck && role == null)
{
return false;
}
return check(role);
}

/// <summary>
/// Unlike the overload that takes a role, an empty permission set returns true in both modes.
/// </summary>
public bool Allowed(IUser user, PermissionsCheckMode checkMode, params Permission[] permissions)
{
if (user == null)
{
throw new ArgumentNullException(nameof(user));
}
if (permissions == null)
{
throw new ArgumentNullException(nameof(permissions));
}
if (permissions.IsEmpty())
{
return true;
}
switch (checkMode)
{
case PermissionsCheckMode.All:
return Allowed(user, permissions);
case PermissionsCheckMode.Any:
return AllowedAny(user, permissions);
default:
throw new ArgumentOutOfRangeException(nameof(checkMode));
}
}

public void Dispose()
{
serviceInstance?.Dispose();
}

/// <summary>
/// Remote entry points: only the main cash executes them, and terminals reach them through
/// IRemotePersonalSessionsService.
/// </summary>
public int? TryOpenSession(Guid userId, DateTime openTime, Guid? roleId, Guid? terminalId)
{
return TryExecuteMainCashFunction(
mainCashInstance => mainCashInstance.TryOpenSession(userId, openTime, roleId, terminalId));
}

public int? TryCloseSessions(KeyValuePair<Guid, DateTime>[] sessions, Guid? terminalId)
{
if (sessions == null)
{
throw new ArgumentNullException(nameof(sessions));
}
return TryExecuteMainCashFunction(
mainCashInstance => mainCashInstance.TryCloseSessions(sessions, terminalId));
}

public int? TryChangeRole(Guid userId, DateTime changeTime, Guid roleId, Guid? terminalId)
{
return TryExecuteMainCashFunction(
mainCashInstance => mainCashInstance.TryChangeRole(userId, changeTime, roleId, terminalId));
}

#endregion

#region Private methods

/// <summary>
/// A request that arrives before Init gets null. On a terminal the call throws, because only the
/// main cash keeps the authoritative sessions.
/// </summary>
private int? TryExecuteMainCashFunction(Func<MainCashPersonalSessionsService, int?> func)
{
if (serviceInstance == null)
{
Log.Info("Received open personal session request before initialization");
return null;
}
var mainCashInstance = serviceInstance as MainCashPersonalSessionsService;
if (mainCashInstance == null)
{
throw new InvalidOperationException("This method should be called only on main cash.");
}
return func(mainCashInstance);
}

#endregion
}
}
