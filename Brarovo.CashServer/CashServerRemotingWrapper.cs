/*
 * Exposes the cash server to other processes through .NET Remoting, as a MarshalByRefObject whose
 * members mostly forward to the process-wide service factory and turn the results into strings,
 * rows or dictionaries that a client can show. The emergency operations (resetting terminal locks,
 * force-closing a cafe session, toggling editing of orders with fiscalization errors) resolve an
 * employee by PIN and require a permission. Server state changes flow back to clients through the
 * ClientNotification event, which the constructor wires to the core server's state-change event;
 * FireNotification then delivers each message to every subscriber separately. Async service calls
 * are awaited synchronously, and their failures are rethrown carrying only the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Remoting;
using log4net;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.ConnectionManager;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.SyncOutQueue;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Other;
using Brarovo.CashServer.Services.Tables.Halls;
using Brarovo.CashServer.Services.UpdateServer;
using Brarovo.Common.Ui;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Model;
using IServiceFactory = Brarovo.CashServer.Services.IServiceFactory;
using BrarovoCard5LocalResources = IxteMex.Localization.Resources.BrarovoCard5LocalResources;
using CommonUILocalResources = IxteMex.Localization.Resources.CommonUILocalResources;
using System.Reactive;
using EmergencyOperationsLocalResources = IxteMex.Localization.Resources.EmergencyOperationsLocalResources;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using AdditionalOperationsLocalResources = IxteMex.Localization.Resources.AdditionalOperationsLocalResources;
using Brarovo.Common.Localization;
using IOrderTaxes = Brarovo.CashServer.Services.Data.PriceList.IOrderTaxes;
using IOrderPrices = Brarovo.CashServer.Services.Data.PriceList.IOrderPrices;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using ServerState = Brarovo.CashServer.Services.Core.ServerState;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Implements ICashServerService for remote callers. Apart from the ClientNotification
	/// subscriber list it holds no state of its own; everything else is read through Services on
	/// each call.
	/// </summary>
	public sealed class CashServerRemotingWrapper : MarshalByRefObject, ICashServerService
	{
		/// <summary>
		/// The logger is requested for Core.CashServer, so entries from this wrapper appear under
		/// the core server's logger name.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger<Core.CashServer>();

		/// <summary>
		/// Resolved on every access, so each call sees whatever ServiceFactory.Instance holds at
		/// that moment.
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;

		//This method shall not be deleted as it used for remoting to check it the object is alive
		public void CheckIsAlive()
		{
			return;
		}

		public ServerState ServerState
		{
			get { return Services.CashServer.ServerState; }
		}

		/// <summary>
		/// Stays true until the config records the terminal as registered; RegisterTerminal uses it
		/// to skip a second registration.
		/// </summary>
		public bool TerminalRegistrationNeeded => !Services.Config.CashServerConfig.TerminalRegistered;

		public bool IsTerminal
		{
			// IsTerminal and IsMainCash are both false while the server is not Started, so one of
			// them being false does not imply the other role.
			get { return ServerState == ServerState.Started &&
						 !Services.MainCash.IsMainCash; } 
		}

		public bool IsMainCash
		{
			get { return ServerState == ServerState.Started &&
						 Services.MainCash.IsMainCash; }
		}

		/// <summary>
		/// Fetched from the RMS connection on each read and not cached.
		/// </summary>
		public ServerConfigParams DefaultConfigParams => Services.RmsConnection.GetDefaultServerConfigParams();

		public CashServerRemotingWrapper()
		{
			// Each state change of the core server is relayed to remote subscribers through
			// FireNotification, which does nothing when the message is empty or nobody is
			// subscribed.
			Services.CashServer.OnServerStateChanged += (msg, state, timeout) => FireNotification(msg, state, timeout);
		}
		
		public void ForceSynchronize()
		{
			// The synchronous wait blocks the remoting call until synchronization finishes; any
			// failure is rethrown as BrarovoException with the message only, losing the inner
			// stack.
			try
			{
				Services.BraratroCard51.ForceSynchronize().GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				throw new BrarovoException(e.Message);
			}
		}
       
		public string ShowDiagnostics()
		{
			try
			{
				// Blocks until the POS state arrives; each flag then becomes one localized yes/no
				// line.
				var posState = Services.BraratroCard51.GetPosState().GetAwaiter().GetResult();

				// Nullable flags read as no when they have no value. The last-exchange hint is
				// appended only when its date is known; otherwise the text ends with a line break.
				return $"{BrarovoCard5LocalResources.DiagnosticsPosAvailable}: {(posState.IsPosServerAvailable ? CommonUILocalResources.YES : CommonUILocalResources.NO)}\r\n"
				       + $"{BrarovoCard5LocalResources.DiagnosticsPosOnline}: {(posState.IsOnline ? CommonUILocalResources.YES : CommonUILocalResources.NO)}\r\n"
				       + $"{BrarovoCard5LocalResources.DiagnosticsRabbitMQAvailable}: {((posState.RabbitMqAvailable.GetValueOrDefault()) ? CommonUILocalResources.YES : CommonUILocalResources.NO)}\r\n"
				       + $"{BrarovoCard5LocalResources.DiagnosticsIsLastVersion}: {(posState.IsLastVersion.GetValueOrDefault() ? CommonUILocalResources.YES : CommonUILocalResources.NO)}\r\n"
				       + $"{BrarovoCard5LocalResources.DiagnosticsDataExchangeWithPosEnabled}: {(posState.IsDataExchangeWithPosEnabled ? CommonUILocalResources.YES : CommonUILocalResources.NO)}\r\n"
				       + (posState.LastExchangeDateKnown ?
					       string.Format(BrarovoCard5LocalResources.DiagnosticsLastExchangeHintFormat, posState.LastExchangeDate) :
					       "");
			}
			catch (Exception e)
			{
				throw new BrarovoException(e.Message);
			}
		}

		public IReadOnlyDictionary<Guid, string> GetNotClosedSessions()
		{
			// Materialized once, so the emptiness check and the dictionary are built from the same
			// snapshot.
			var sessions = Services.CafeSessions.GetNotClosedSessions().ToList();
			// No open sessions is reported as null rather than an empty dictionary. Each value is
			// three lines: session number, cash register name and open date.
			return sessions.IsEmpty()
				? null
				: sessions.ToDictionary(i => i.Id,
										i => $"{CommonUILocalResources.SessionNumber}: {i.Number}\r\n" +
											 $"{CommonUILocalResources.CashRegister}: {i.CashRegister.FriendlyName}\r\n" +
											 $"{CommonUILocalResources.SessionOpenedLabel}: {i.OpenDate}");
		}

		public IReadOnlyDictionary<Guid, (string, Guid[])> GetLocksByTerminals()
		{
			var locksInfo = Services.Locks.GetLocksByTerminals();
			// As with sessions, null stands for no locks at all.
			if (locksInfo.IsEmpty())
			{
				return null;
			}
			// Read once outside the per-terminal lambda, so every entry is compared against the
			// same local terminal.
			var localTerminal = Services.LocalDevices.LocalTerminal;
			return locksInfo.ToDictionary(i => i.Key,
				i =>
				{
					// The terminal is fetched with Get, while the agent is optional (TryGet), and
					// the agent lines are left out when it is null.
					var terminal = Services.ServerEntities.Get<ITerminal>(i.Key);
					var agent = Services.ServerEntities.TryGet<IAgent>(terminal.AgentId);
					// Locked ids whose entity or description cannot be resolved are dropped, and
					// at most 10 descriptions are joined. For example, 25 locked ids give at most
					// 10 names, while the count line still shows 25.
					var entitiesDescriptionsString = i.Value.Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id))
						.Where(entity => entity != null)
						.Select(entity => Services.Locks.TryGetEntityDescription(entity, Log))
						.Where(description => description != null)
						.Take(10)
						.Join(", ");
					// The local terminal gets an extra hint line; the agent label is a literal
					// string, not a localized resource.
					var description = EmergencyOperationsLocalResources.TerminalNameColumnHeader + ": " + terminal.FriendlyName
					                + Environment.NewLine
					                + (agent != null ? "Агент: " + agent.Name + Environment.NewLine : "")
					                + (terminal == localTerminal ? EmergencyOperationsLocalResources.TerminalIsMainCashHint + Environment.NewLine : "")
					                + (agent != null ? EmergencyOperationsLocalResources.AgentAddressColumnHeader + ": " + agent.Addresses.Join(", ") + Environment.NewLine : "")
					                + EmergencyOperationsLocalResources.LockedEntitiesCountColumnHeader + ": " + i.Value.Length + Environment.NewLine
					                + EmergencyOperationsLocalResources.LockedEntityDescriptionsColumnHeader + ": " + entitiesDescriptionsString;
					// The raw id array travels with the text, so a client can pass it back to
					// ResetLocks.
					return (description, i.Value);
				});
		}

		public void ResetLocks(Guid terminalId, IReadOnlyCollection<Guid> lockedEntityIds, string userPin)
		{
			// GetUser throws when the PIN matches no employee, and the permission is checked
			// before any lock is touched.
			var user = GetUser(userPin);
			if (!user.Allowed(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL))
			{
				// A missing permission surfaces as ArgumentException, not BrarovoException.
				throw new ArgumentException($@"User must have {Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL.LocalName} permission.", nameof(user));
			}
			Services.Locks.ResetLocksAndRollbackEntities(terminalId, lockedEntityIds);
		}

		public void EmergencyClose(Guid cafeSessionId, string userPin)
		{
			var user = GetUser(userPin);
			// The lookup covers only not-closed sessions, so an already closed or unknown id fails
			// here.
			var cafeSession = Services.CafeSessions.GetNotClosedSessions().FirstOrDefault(i => i.Id == cafeSessionId);
			if (cafeSession == null)
			{
				throw new BrarovoException("Cafe session already closed.");
			}
			// The manager is disposed when the method exits, including on each throw below.
			using (var cafeSessionManager = Services.CafeSessions.TryManageCafeSession(cafeSession.CashRegister, true))
			{
				// After the manager is obtained, this checks again that the register's current
				// session is still this one, in case it was closed or replaced after the lookup
				// above.
				if (cafeSessionManager == null || Services.CafeSessions[cafeSession.CashRegister] != cafeSession)
				{
					throw new BrarovoException(AdditionalOperationsLocalResources.CafeSessionIsClosed);
				}
				// The delivery query runs through the UI dispatcher; any paid, prepaid or outdated
				// delivery blocks the close.
				if (UiDispatcher.Execute(() => ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(d =>
							d.Status.In(OrderDeliveryCloseInfoStatus.Paid, OrderDeliveryCloseInfoStatus.Prepaid, OrderDeliveryCloseInfoStatus.Outdated))))
				{
					throw new BrarovoException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
				}
				// Related entities are collected once, so the set that gets locked is the same set
				// removed at the end.
				var cafeSessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
				var lockables = cafeSessionRelatedEntities.GetLockables().ToArray();
				IDisposable lockHolder;
				ILockedObjectsToken lockedObjectsToken;
				// With nothing lockable, no lock is taken: lockHolder stays null, which the using
				// statement accepts, and an empty token is passed on.
				if (lockables.Length > 0)
				{
					var lockResult = Services.Locks.GetNewLock(lockables);
					if (!lockResult.IsSuccessLock)
					{
						throw new BrarovoException("Cannot get a lock for cafe session`s related entities.");
					}
					lockHolder = lockResult;
					lockedObjectsToken = lockResult.LockedObjects;
				}
				else
				{
					lockHolder = null;
					lockedObjectsToken = LockedObjectsTokenExtensions.Empty;
				}
				// The lock is held across both the close and the removal of related data, and is
				// released at the end of this block.
				using (lockHolder)
				{
					// The permission is checked inside the lock, so a failure here still releases
					// the lock and the manager on the way out.
					if (!user.Allowed(Permission.CAN_CLOSE_SESSION_IN_EMERGENCY))
					{
						throw new ArgumentException($@"User must have {Permission.CAN_CLOSE_SESSION_IN_EMERGENCY.LocalName} permission.", nameof(user));
					}
					var authData = Services.DataFactory.CreateAuthData(user);
					// Zero is passed as the first amount, with the calculated book cash as both
					// expected amounts; a book cash of 1500 gives (0, 1500, 1500).
					var expectedCashBalance = cafeSession.GetCalculatedBookCash();
					var cafeSessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(decimal.Zero, expectedCashBalance, expectedCashBalance, authData, user, false);
					cafeSession.EmergencyClose(cafeSessionCloseParameters);
					// Runs only after EmergencyClose succeeds, using the token from the lock taken
					// above.
					Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, cafeSessionRelatedEntities, lockedObjectsToken);
				}
			}
		}

		public bool GetEditOrderWithFiscalizationError()
		{
			return Services.Config.CanEditOrderWithFiscalizationError;
		}

		public void SetEditOrderWithFiscalizationError(bool canEditOrder, string userPin)
		{
			var user = GetUser(userPin);
			if (!user.Allowed(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL))
			{
				throw new ArgumentException($@"User must have {Permission.CAN_CLOSE_SESSION_IN_EMERGENCY.LocalName} permission.", nameof(user));
			}
			// The setting is stored first; then the matching front event fires and the change is
			// logged with the authorizing user's name.
			Services.Config.CanEditOrderWithFiscalizationError = canEditOrder;
			if (canEditOrder)
			{
				Services.FrontEvents.FireEnabledEditOrderWithFiscalizationError();
				Log.InfoFormat("Enabled edit orders with fiscalization error, authorized by {0}", user.Name);
			}
			else
			{
				Services.FrontEvents.FireDisabledEditOrderWithFiscalizationError();
				Log.InfoFormat("Disabled edit orders with fiscalization error, authorized by {0}", user.Name);
			}
		}

		public List<List<string>> GetOpenCommonOrdersData()
		{
			// Open means any status other than CLOSED or DELETED.
			var orders = Services.FrontEntities.GetAll<ICommonOrderEntity>(order => !order.Status.In(OrderStatus.CLOSED, OrderStatus.DELETED));
			var result = new List<List<string>>();
			// Each row has seven strings: origin, external number, open date, open time, number,
			// result sum and status.
			result.AddRange(orders.Select(order => new List<string>
			{
				order.OriginName,
				order.ExternalNumber,
				order.OpenTime.ToShortDateString(),
				order.OpenTime.ToShortTimeString(),
				order.Number.ToString(),
				Services.Orders.GetResultSum(order).MoneyToString(false, true),
				order.Status.ToString()
			}));
			return result;
		}

		public List<List<string>> GetClosedCommonOrdersData()
		{
			// Only CLOSED matches, so DELETED orders appear in neither list.
			var orders = Services.FrontEntities.GetAll<ICommonOrderEntity>(order => order.Status == OrderStatus.CLOSED);
			var result = new List<List<string>>();
			result.AddRange(orders.Select(order =>
			{
				// Eight columns with no status; the close date and time are null when CloseInfo is
				// missing.
				var res = new List<string>
				{
					order.OriginName,
					order.ExternalNumber,
					order.OpenTime.ToShortDateString(),
					order.OpenTime.ToShortTimeString(),
					order.CloseInfo?.CloseTime.ToShortDateString(),
					order.CloseInfo?.CloseTime.ToShortTimeString(),
					order.Number.ToString(),
					Services.Orders.GetResultSum(order).MoneyToString(false, true),
				};
				return res;
			}));
			return result;
		}
		
		public List<List<string>> GetOpenDeliveryOrdersData()
		{
			// Delivery orders are filtered by delivery status, not by order status.
			var orders = Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => 
				!order.Delivery.Status.In(DeliveryStatus.Closed, DeliveryStatus.Cancelled));
			var result = new List<List<string>>();
			// Eight columns, with a service-type literal before the delivery status. Types other
			// than courier delivery and pickup get an empty string.
			result.AddRange(orders.Select(order => new List<string>
			{
				order.OriginName,
				order.ExternalNumber,
				order.OpenTime.ToShortDateString(),
				order.OpenTime.ToShortTimeString(),
				order.Number.ToString(),
				Services.Orders.GetResultSum(order).MoneyToString(false, true),
				order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier ? "Доставка курьером"
					: order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickup ? "Самовывоз"
					: "",
				order.Delivery.Status.ToString()
			}));
			return result;
		}
		
		public List<List<string>> GetClosedDeliveryOrdersData()
		{
			// Only Closed matches, so cancelled deliveries appear in neither delivery list.
			var orders = Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => 
				order.Delivery.Status == DeliveryStatus.Closed);
			var result = new List<List<string>>();
			result.AddRange(orders.Select(order =>
			{
				var res = new List<string>
				{
					order.OriginName,
					order.ExternalNumber,
					order.OpenTime.ToShortDateString(),
					order.OpenTime.ToShortTimeString(),
					order.CloseInfo?.CloseTime.ToShortDateString(),
					order.CloseInfo?.CloseTime.ToShortTimeString(),
					order.Number.ToString(),
					Services.Orders.GetResultSum(order).MoneyToString(false, true),
				};
				// The service-type literal is appended as the ninth column after the sum; closed
				// rows have no status column.
				res.Add(order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier ? "Доставка курьером"
					: order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickup ? "Самовывоз"
					: "");
				return res;
			}));
			return result;
		}

		private static IUser GetUser(string userPin)
		{
			// The PIN is matched among non-deleted employees only; if several share a PIN, the
			// first one returned is used.
			var user = Services.ServerEntities.GetAllNotDeleted<IUser>(u => u.IsEmployee && u.Pin == userPin).FirstOrDefault();
			if (user == null)
			{
				throw new BrarovoException("User with provided pin not found. Either pin is incorrect or user isn't an employee.");
			}
			return user;
		}

		public bool RegisterTerminal(ServerConfigParams prms, out string error)
		{
			// error stays empty, not null, when registration is skipped; otherwise it takes
			// result.ErrorMessage as is.
			error = string.Empty;
			if (!this.TerminalRegistrationNeeded)
			{
				return true;
			}

			var result = Services.RmsConnection.RegisterTerminal(prms);
			error = result.ErrorMessage;
			return result.IsSuccess;
		}

		public IReadOnlyCollection<PluginButton> GetPluginsWindowsServiceButtons()
		{
			// Only id and caption go to the client; the click handler stays here and runs through
			// InvokePluginButtonAction.
			return Services.ApiExtensions.PluginsWindowsServiceMenuButtons
				.Select(pb => new PluginButton(pb.Id, pb.Caption)).ToList();
		}

		public void InvokePluginButtonAction(Guid pluginButtonId)
		{
			// First throws InvalidOperationException when no button has this id.
			var button = Services.ApiExtensions.PluginsWindowsServiceMenuButtons
				.First(p => p.Id == pluginButtonId);
			try
			{
				// SilentBrarovoException is swallowed so the client sees no error; other
				// BrarovoExceptions are rethrown as plain Exception carrying only the message.
				button.OnClick(Unit.Default, _ => { });
			}
			catch (SilentBrarovoException)	{}
			catch (BrarovoException e)
			{
				throw new Exception(e.Message);
			}
		}

		public event RestartRequiredEventHandler RestartRequired
		{
			// These event accessors forward subscriptions straight to the diagnostics service, so
			// the wrapper keeps no handler list for RestartRequired or ShutdownRequired.
			add { Services.Diagnostics.RestartRequired += value; }
			remove { Services.Diagnostics.RestartRequired -= value; }
		}

		public event ShutdownRequiredEventHandler ShutdownRequired
		{
			add { Services.Diagnostics.ShutdownRequired += value; }
			remove { Services.Diagnostics.ShutdownRequired -= value; }
		}

		/// <summary>
		/// The only event whose subscriber list lives in this object; FireNotification reads and
		/// prunes it.
		/// </summary>
		public event ClientNotificationEventHandler ClientNotification;

		public override object InitializeLifetimeService()
		{
			// Returning null gives this remoted object an infinite lease, so its lifetime is not
			// ended by lease expiry while clients hold proxies.
			return null;
		}

		public void FireNotification(string message, ServerState? serverState = null, int timeout = 500)
		{
			// The delegate is copied first, so subscribers removed during the loop do not change
			// the list being walked.
			var handlerList = ClientNotification;
			// Null or empty messages are dropped without calling anyone.
			if (handlerList == null || string.IsNullOrEmpty(message))
				return;

			// Each subscriber is called on its own, so one failing client does not stop delivery
			// to the rest.
			foreach (Delegate toCall in handlerList.GetInvocationList())
			{
				try
				{
					((ClientNotificationEventHandler)toCall).Invoke(message, serverState, timeout);
				}
				catch (TargetInvocationException e)
				{
					// A subscriber is removed only when its failure wraps a RemotingException;
					// other inner errors are just logged.
					Log.Error("Exception on call subscriber.", e);

					if (e.InnerException is RemotingException)
						ClientNotification -= (ClientNotificationEventHandler) toCall; // remove remote subscriber, in case his process crashed
				}
				catch (RemotingException e)
				{
					Log.Error("Exception on call remote subscriber.", e);
					ClientNotification -= (ClientNotificationEventHandler) toCall; // remove remote subscriber, in case his process crashed
				}
				catch (Exception e)
				{
					// Any other exception is logged and the subscriber stays subscribed.
					Log.Error("Exception on call subscriber.", e);
				}
			}
		}

		public bool CanFireNotification()
		{
			// True while at least one subscriber remains, and it turns false once pruning in
			// FireNotification removes the last remote one.
			return ClientNotification != null;
		}
	}
}
