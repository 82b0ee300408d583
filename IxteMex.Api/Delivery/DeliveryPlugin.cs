/*
 * Runs the delivery exchange between the host front terminal and the central delivery server. The
 * constructor checks that this terminal may host the plugin, initialises shared services and
 * configuration, and then starts a self-rescheduling timer loop. Each pass of the loop first works
 * through a chain of cached gates: license, terminal registration, delivery-terminal registration,
 * front registration and exchange permission. It then sends changed front deliveries, the stop
 * list, workload and settings, and applies the deliveries the server returns. Revisions saved in
 * the exchange-state storage link one pass to the next, and the syncObj and syncDatabaseObj locks
 * serialise the passes with cafe-session closing and disposal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using NodaTime.TimeZones;
using Brarovo.CashServer.Agent;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Extensions;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Delivery.Validation;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.UI;
using IxteMex.Api.V10;
using Brarovo.Framework.Localization;
using IxteMex.Localization.Resources;
using Brarovo.Common.Extensions;
using ValueTypeExtensions=Brarovo.Common.Extensions.ValueTypeExtensions;

namespace IxteMex.Api.Delivery
{
	/// <summary>
	/// Lock order is syncObj first, then syncDatabaseObj. Every path that takes both takes them in
	/// that order, and OnCafeSessionClosing releases syncDatabaseObj before it enters the exchange.
	/// </summary>
	public sealed class DeliveryPlugin : IFrontPlugin
	{
		#region Constructors

		/// <summary>
		/// When CheckConfigurationOnStart returns null it has already asked the host to shut the
		/// plugin down, so construction stops early. In that case disposables and the scheduling
		/// loop are never created.
		/// </summary>
		public DeliveryPlugin()
		{
			var pointOfSale = CheckConfigurationOnStart();
			if (pointOfSale == null)
			{
				// Do not start plugin, call Shutdown
				return;
			}

			PluginContext.Log.Info("Init delivery plugin");

			// The protocol value is later sent to the server as ProtocolVersion during
			// delivery-terminal registration.
			protocol = DeliveryPluginProtocol.ADDRESSLINE1LINE2;

			operationsServiceInternal = PluginContext.Services.GetService<IOperationServiceInternal>();
			fullRmsVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

			#region Initialization

			IConception conception = pointOfSale.Conception;

			// Once the plugin is disposed, the handler does nothing. Until then, any unhandled
			// exception in the domain produces a forced error message on the front.
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			FrontDeliveryEntitiesRegistry.RegisterClasses();

			// ServiceFactory must be initialised before anything reads Config.
			// InitLoadDeliveriesDelay and InitServerConnection both depend on it, so this call has
			// to come first.
			ServiceFactory.Instance.Init(conception);
			ApplyHostTerminalCultureInfo();

			updateHelper = new UpdateHelper();

			// Persistent data is upgraded before the first exchange is scheduled, so the loop
			// reads storage in its upgraded form.
			ServiceFactory.Instance.UpgradeManager.UpgradePersitentDataIfNeed();

			// The delay must be set before InitServerConnection, because that method schedules the
			// first exchange with loadDeliveriesDelay.
			InitLoadDeliveriesDelay();
			InitServerConnection();

			#endregion
		}

		#endregion

		#region Private properties

		/// <summary>
		/// Resolved from ServiceFactory on each access. Config is valid only after
		/// ServiceFactory.Instance.Init has run in the constructor.
		/// </summary>
		private static IConfigService Config
		{
			get { return ServiceFactory.Instance.ConfigService; }
		}

		#endregion

		#region Private fields

		/// <summary>
		/// Static, so stored tokens are reached through one store shared by all instances. Tokens
		/// are keyed by terminal id.
		/// </summary>
		internal static readonly AuthenticationTokenStore AuthenticationTokenStore = new AuthenticationTokenStore();

		private readonly IFrontDeliveryServiceClientFactory deliveryServiceClientFactory =
			new FrontDeliveryServiceClientFactoryInternal();

		private readonly IOperationServiceInternal operationsServiceInternal;

		/// <summary>
		/// Guards the registration and exchange state and the disposed flag. Each exchange pass
		/// holds it for the whole pass.
		/// </summary>
		private readonly object syncObj = new object();
		/// <summary>
		/// Guards reads and writes of exchange-state revisions. It is taken inside syncObj during
		/// an exchange, and on its own in OnCafeSessionClosing.
		/// </summary>
		private readonly object syncDatabaseObj = new object();

		/// <summary>
		/// Cancelling it stops the pending delay, which ends the scheduling loop.
		/// </summary>
		private readonly CancellationTokenSource cts = new CancellationTokenSource();

		/// <summary>
		/// The server-supplied delay is fetched again only after 600 seconds have passed since the
		/// last successful fetch.
		/// </summary>
		private readonly TimeSpan brarovoPropertiesLifeTime = TimeSpan.FromSeconds(600);

		/// <summary>
		/// Measures the time since the last successful delay fetch. It is not running until the
		/// first success.
		/// </summary>
		private readonly Stopwatch stopwatch = new Stopwatch();
		
		private readonly UpdateHelper updateHelper;

		/// <summary>
		/// Volatile so that the unlocked early checks see a value written under the lock. Each such
		/// check is repeated inside the lock.
		/// </summary>
		private volatile bool disposed;
		private readonly string fullRmsVersion;
		private readonly DeliveryPluginProtocol protocol;

		/// <summary>
		/// The gates below cache only a positive outcome, so a failed check is retried on the next
		/// pass.
		/// </summary>
		private bool licenseChecked;

		/// <summary>
		/// In-memory companion of Config.TerminalRegistered. It starts false in every new instance,
		/// so registration is run once per process even when the config says the terminal is
		/// registered.
		/// </summary>
		private bool terminalRegistrationChecked;
		private bool deliveryTerminalRegistered;
		private bool deliveryTerminalRegisteredInFront;
		private bool terminalAllowed;

		/// <summary>
		/// Result of the previous ApplyUpdate. Its invalid deliveries are sent back to the server,
		/// with their errors attached, on the next pass.
		/// </summary>
		private ServerEntitiesConvertResult lastAppliedUpdate;

		/// <summary>
		/// The last stop list the server accepted. Null until the first successful call, which
		/// makes the first send a full list rather than a diff.
		/// </summary>
		private IDictionary<IProduct, decimal> lastSentStopList;

		private CompositeDisposable disposables;

		private RegisterTerminalSettings registerTerminalSettings;

		/// <summary>
		/// The wait between exchange passes. Each new Task.Delay reads the current value, so a
		/// change takes effect from the next scheduled pass.
		/// </summary>
		private TimeSpan loadDeliveriesDelay;

		/// <summary>
		/// Static, so these flags are shared across instances. The first reports a reconnect after
		/// connection errors; the second limits error messages to one per run of failures.
		/// </summary>
		private static bool wasLastConnectSuccessful = true;
    	private static bool wasLastActionSuccessful = true;

		#endregion

		#region Implemented interfaces

		#region IDisposable

		/// <summary>
		/// The finalizer only marks the instance disposed. It does not touch cts or subscriptions.
		/// </summary>
		~DeliveryPlugin()
		{
			Dispose(false);
		}

		/// <summary>
		/// The disposed flag is checked before and again inside syncObj, so a message is not sent
		/// while disposal is in progress or after it.
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs eargs)
		{
			if(disposed)
			{
				return;
			}

			lock(syncObj)
			{
				if(disposed)
				{
					return;
				}

				SendErrorToFront(DeliveryLocalResources.DeliveryFrontErrorMessage, true);
			}
		}

		#endregion

		#endregion

		#region Private methods

		#region Various

		/// <summary>
		/// Returns null after calling Shutdown in three cases: delivery inactive, no main terminal
		/// in the group, or no point of sale. Otherwise it returns the first point of sale of the
		/// host terminal.
		/// </summary>
		private static IPointOfSale CheckConfigurationOnStart()
		{
			if(!PluginContext.Operations.IsDeliveryActive())
			{
				PluginContext.Shutdown("Current terminal does not have delivery license.");
				return null;
			}

			var isMainTerminal = PluginContext.Operations.GetHostTerminalsGroup().MainTerminal != null;
			if(!isMainTerminal)
			{
				PluginContext.Shutdown("Current terminal is not main.");
				return null;
			}

			IPointOfSale pointOfSale = PluginContext.Operations.GetHostTerminalPointsOfSale().FirstOrDefault();
			if(pointOfSale == null)
			{
				PluginContext.Shutdown("Current terminal is not main cash.");
				return null;
			}

			return pointOfSale;
		}

		private void ApplyHostTerminalCultureInfo()
		{
			Localizer.Culture = PluginContext.Operations.GetHostTerminalSettings().Culture;
		}

		/// <summary>
		/// Double-checked under syncObj. Only an explicit Dispose cancels the loop and
		/// unsubscribes; the finalizer path just sets the flag. Because Monitor is reentrant, the
		/// unsubscribe lambdas can take syncObj again while this lock is held.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if(disposed)
			{
				return;
			}

			lock(syncObj)
			{
				if(disposed)
				{
					return;
				}

				if(disposing)
				{
					// Cancelling first stops the pending delay before the subscriptions are
					// released.
					cts.Cancel();
					disposables?.Dispose();
				}

				disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Terminal registration

		/// <summary>
		/// This is the first gate. It returns true at once only when the registration is both
		/// persisted and already checked in this process. Otherwise it registers using the data
		/// from TryGetRegisterTerminalData, and returns false when no such data exists yet.
		/// </summary>
		private bool EnsureTerminalRegistered(bool showNotification)
		{
			if(Config.TerminalRegistered && terminalRegistrationChecked)
			{
				return true;
			}

			RegisterTerminalData registerTerminalData = TryGetRegisterTerminalData(registerTerminalSettings);
			if(registerTerminalData == null)
			{
				return false;
			}

			string token;
			RegisterTerminalResult terminalRegisterResult =
				TerminalRegistrator.RegisterTerminal(registerTerminalData, out token);
			if(terminalRegisterResult != RegisterTerminalResult.Ok)
			{
				PluginContext.Log.Info(string.Format("Cannot register terminal: {0}.", terminalRegisterResult));

				switch(terminalRegisterResult)
				{
					// The stored token was rejected, so the token and the registered flag are
					// cleared. Settings are created if needed, so that the user can register again
					// through new settings.
					case RegisterTerminalResult.InvalidToken:
						if(registerTerminalSettings == null)
						{
							CreateRegisterTerminalSettings();
						}
						AuthenticationTokenStore.ClearStoredToken(registerTerminalData.TerminalId);
						Config.TerminalRegistered = false;
						Config.Save();
						PluginContext.Log.Warn("The terminal registration has been reset.");
						break;
					case RegisterTerminalResult.LoginPasswordIncorrect:
						// Login and URL errors reach the user only when the pass was started by a
						// settings change. Timer passes only log them.
						if(showNotification)
						{
							operationsServiceInternal.AddErrorMessage(DeliveryLocalResources.LoginPasswordIncorrectError,
								DeliveryLocalResources.Delivery, TimeSpan.FromSeconds(3));
						}
						break;
					case RegisterTerminalResult.UrlIncorrect:
						if(showNotification)
						{
							operationsServiceInternal.AddErrorMessage(DeliveryLocalResources.ServerUrlIncorrectError,
																	  DeliveryLocalResources.Delivery, TimeSpan.FromSeconds(3));
						}
						break;
					// Any other non-Ok result throws out of the exchange pass. From the timer this
					// faults the continuation, so LogException runs and the loop is not
					// rescheduled.
					default:
						throw new ArgumentOutOfRangeException();
				}

				return false;
			}

			// A returned token replaces the stored one and opens a new server session with it.
			// With a null token, the current session is kept.
			if(token != null)
			{
				AuthenticationTokenStore.SaveToken(registerTerminalData.TerminalId, token);
				ServerSession.CurrentSession = new PluginServerSession(Config.ServerUrl,
					Config.ServiceMethodTimeoutMilliseconds, Config.TerminalId, token);
			}

			Config.TerminalRegistered = true;
			Config.Save();
			terminalRegistrationChecked = true;

			PluginContext.Log.Info(string.Format("First step: terminal registered with Id = {0}.",
				registerTerminalData.TerminalId));

			return true;
		}

		/// <summary>
		/// Entered settings take priority. With a connection code, the configured server URL is
		/// used; otherwise the URL, login and password come from the settings. Without entered
		/// settings, a stored token is reused, and without one the method returns null.
		/// </summary>
		private static RegisterTerminalData TryGetRegisterTerminalData(RegisterTerminalSettings settings)
		{
			if(settings != null && settings.Initialized())
			{
				return Config.TerminalWithConnectionCode
					? new RegisterTerminalData
					{
						ServerUrl = Config.ServerUrl,
						AgentId = Guid.Empty,
						TerminalId = Config.TerminalId,
						TerminalName = GetTerminalName(),
						ConnectionCode = settings.ConnectionCode
					}
					: new RegisterTerminalData
					{
						ServerUrl = settings.ServerUrl,
						AgentId = Guid.Empty,
						TerminalId = Config.TerminalId,
						TerminalName = GetTerminalName(),
						UserName = settings.UserName,
						UserPassword = settings.UserPassword
					};
			}

			string token = AuthenticationTokenStore.TryLoadStoredToken(Config.TerminalId);
			return token == null ? null :
				new RegisterTerminalData
				{
					ServerUrl = Config.ServerUrl,
					AgentId = Guid.Empty,
					TerminalId = Config.TerminalId,
					TerminalName = GetTerminalName(),
					Token = token
				};
		}

		/// <summary>
		/// Joins restaurant and group names, for example "Central" and "Hall" give "Central: Hall".
		/// </summary>
		private static string GetTerminalName()
		{
			return string.Concat(PluginContext.Operations.GetHostRestaurant().Name, ": ",
				PluginContext.Operations.GetHostTerminalsGroup().Name);
		}

		#endregion

		#region Server communications

		private void InitServerConnection()
		{
			// Если адрес RMS-сервера не задан, то использовать адрес, прописанный в конфигурации Фронта
			if(Config.ServerUrl == Config.DefaultServerUrl)
			{
				// Replaces the default server URL with the one the front reports, and persists it
				// so the next start reads it from config.
				Config.ServerUrl = operationsServiceInternal.GetServerUrl();
				Config.Save();
			}

			// A missing token makes a persisted registration meaningless, so both flags are reset
			// and registration starts from scratch. A present token opens the session immediately.
			string token = AuthenticationTokenStore.TryLoadStoredToken(Config.TerminalId);
			if(token == null)
			{
				if(Config.TerminalRegistered)
				{
					Config.TerminalRegistered = false;
					Config.TerminalWithConnectionCode = false;
					Config.Save();
				}
			}
			else
			{
				ServerSession.CurrentSession = new PluginServerSession(Config.ServerUrl,
					Config.ServiceMethodTimeoutMilliseconds, Config.TerminalId, token);
			}

			// Double-checked against a concurrent Dispose before the loop and subscriptions are
			// created.
			if (disposed)
				return;

			lock (syncObj)
			{
				if (disposed)
				{
					return;
				}

				var disposable = new CompositeDisposable();

				// The first exchange runs after one delay. The second continuation runs only if
				// ScheduleExchange threw, while cancellation skips both continuations.
				disposable.Add(Task
					.Delay(loadDeliveriesDelay, cts.Token)
					.ContinueWith(_ => ScheduleExchange(), TaskContinuationOptions.OnlyOnRanToCompletion)
					.ContinueWith(LogException, TaskContinuationOptions.OnlyOnFaulted));

				// On cafe-session closing, an out-of-cycle exchange is forced, using the view
				// manager passed with the event.
				disposable.Add(PluginContext.Notifications.CafeSessionClosing.Subscribe(
					x => OnCafeSessionClosing(x.Item2)));

				disposables = disposable;

				// Must come after disposables is assigned, because CreateRegisterTerminalSettings
				// adds its subscription to it.
				if (token == null || Config.IsLegacyTerminal)
				{
					CreateRegisterTerminalSettings();
				}
			}
		}

		#region Load delivery delay

		/// <summary>
		/// Uses the configured delay but not less than 30 seconds. For example, a config of 10 s
		/// gives 30 s, and 45 s gives 45 s.
		/// </summary>
		private void InitLoadDeliveriesDelay()
		{
			loadDeliveriesDelay = Config.ConnectToServerDelay >= LoadDeliveriesDelayDefault
				? Config.ConnectToServerDelay
				: LoadDeliveriesDelayDefault;

			PluginContext.Log.Info(string.Format("Plugin config 'ConnectToServerDelay' key = {0} sec. ",
					ConvertToSec(Config.ConnectToServerDelay)) +
				string.Format("Minimum allowed value = {0} sec. ",
					LoadDeliveriesDelayDefault.TotalSeconds) +
				string.Format("Setting initial period between delivery plugin server calls = {0} sec.",
					ConvertToSec(loadDeliveriesDelay)));
		}

		/// <summary>
		/// Requires disposables to be set. The handler subscription is released together with the
		/// other subscriptions on Dispose.
		/// </summary>
		private void CreateRegisterTerminalSettings()
		{
			registerTerminalSettings = new RegisterTerminalSettings();
			disposables.Add(SubscribeToRegisterTerminalBySettings(registerTerminalSettings));
		}

		/// <summary>
		/// The event subscription is reversed under syncObj when the returned disposable is
		/// disposed.
		/// </summary>
		private IDisposable SubscribeToRegisterTerminalBySettings(RegisterTerminalSettings settings)
		{
			settings.TerminalRegisterSettingsChanged += OnTerminalRegisterSettingsChanged;
			return Disposable.Create(() =>
			{
				lock (syncObj)
				{
					settings.TerminalRegisterSettingsChanged -= OnTerminalRegisterSettingsChanged;
				}
			});
		}

		#endregion

		/// <summary>
		/// Runs one pass and then schedules the next after the current loadDeliveriesDelay. If the
		/// pass throws, nothing is rescheduled, so the exchange stops and LogException reports it.
		/// </summary>
		private void ScheduleExchange()
		{
			if(cts.IsCancellationRequested)
			{
				return;
			}

			GetAndProcessUpdatesFromServer();

			Task
				.Delay(loadDeliveriesDelay, cts.Token)
				.ContinueWith(_ => ScheduleExchange(), TaskContinuationOptions.OnlyOnRanToCompletion)
				.ContinueWith(LogException, TaskContinuationOptions.OnlyOnFaulted);
		}

		/// <summary>
		/// Called only for a faulted continuation. The forced message bypasses the
		/// one-message-per-failure limit in SendErrorToFront.
		/// </summary>
		private void LogException(Task obj)
		{
			var exception = obj.Exception?.InnerException;
			PluginContext.Log.Error(string.Format("Error on deliveries exchange occured, exchange will be stopped: {0}", exception));
			
			SendErrorToFront(string.Format(DeliveryLocalResources.DeliveryErrorMessageFormat,
					DeliveryLocalResources.DeliveryFrontExchangeFailedErrorMessage),
				true);
		}

		/// <summary>
		/// If both stored maximum revisions are zero, nothing has been exchanged yet, and the
		/// forced exchange is skipped.
		/// </summary>
		private void OnCafeSessionClosing(IViewManager viewManager)
		{
			lock(syncDatabaseObj)
			{
				IMaxKnownRevisions maxKnownRevisions = ServiceFactory.Instance.ExchangeStateStorage.GetMaxKnownRevisions();
				if (maxKnownRevisions.MaxKnownServerRevision == 0 &&
					maxKnownRevisions.MaxServerKnownOrdersSyncRevision == 0)
				{
					PluginContext.Log.Info("Force exchange on cafe session closing event cancelled: no entities to exchange.");
					return;
				}
			}

			// The progress bar message is changed only when a view manager was supplied with the
			// event.
			if (viewManager != null)
			{
				viewManager.ChangeProgressBarMessage(
					DeliveryLocalResources.ProgressBarTextOnCafeSessionClosing);
			}

			GetAndProcessUpdatesFromServer(viewManager : viewManager, onCafeSessionClosing : true);
		}

		/// <summary>
		/// Clearing TerminalRegistered defeats the fast path in EnsureTerminalRegistered, so the
		/// new settings are used. The legacy flag is dropped only if registration then succeeds.
		/// </summary>
		private void OnTerminalRegisterSettingsChanged()
		{
			Config.TerminalRegistered = false;
			Config.Save();
			GetAndProcessUpdatesFromServer(showNotification: true);
			if (Config.TerminalRegistered && Config.IsLegacyTerminal)
			{
				Config.IsLegacyTerminal = false;
				Config.Save();
			}
		}

		/// <summary>
		/// Each step returns early when its gate fails, and nothing is sent in that case. State
		/// changes after the server call happen only when the call succeeded, so a failed pass is
		/// repeated in full later.
		/// </summary>
		private void GetAndProcessUpdatesFromServer(IViewManager viewManager = null, bool onCafeSessionClosing = false, bool showNotification = false)
		{
			if(disposed)
			{
				return;
			}

			lock(syncObj)
			{
				if(disposed)
				{
					return;
				}
				
				// Computed from the gates as they were left by the previous pass, before this pass
				// re-runs them.
				bool terminalWasActiveLastTime = licenseChecked &&
												 Config.TerminalRegistered &&
												 deliveryTerminalRegistered &&
												 terminalAllowed;

				if (onCafeSessionClosing)
				{
					if (!terminalWasActiveLastTime)
					{
						PluginContext.Log.Info("Force exchange on cafe session closing event cancelled: terminal was inactive last time");
						return;
					}

					PluginContext.Log.Info("Force exchange on cafe session closing event.");
				}

				// The license result does not gate the pass. A failed call only leaves
				// licenseChecked false, so the check is retried next time.
				CheckHasLicense();

				if(!EnsureTerminalRegistered(showNotification))
				{
					return;
				}

				if(!EnsureDeliveryTerminalRegistered())
				{
					return;
				}

				// Throws if the delivery terminal is not registered. The preceding return ensures
				// it is.
				EnsureDeliveryTerminalRegisteredInFront();

				if(!CheckTerminalAllowed())
				{
					return;
				}

				// Runs before the data exchange, so a changed delay applies to the next scheduled
				// pass.
				ReevaluateLoadDeliveriesDelay();

				// Holds syncDatabaseObj from reading revisions through saving the new ones, so no
				// other path can interleave storage updates.
				lock(syncDatabaseObj)
				{
					IMaxKnownRevisions maxKnownRevisions= ServiceFactory.Instance.ExchangeStateStorage.GetMaxKnownRevisions();
					var lastConvertedRevisions = ServiceFactory.Instance.ExchangeStateStorage.GetLastConvertedFrontRevisions();

					PluginContext.Log.Info("---Start server communications---");

					PluginContext.Log.InfoFormat("Exchange state before server communications is:" + Environment.NewLine +
					                             "maxKnownServerRevision = {1}" + Environment.NewLine +
					                             "maxServerKnownOrdersSyncRevision = {2}",
						Environment.NewLine, maxKnownRevisions.MaxKnownServerRevision,
						maxKnownRevisions.MaxServerKnownOrdersSyncRevision);

					// Collects front deliveries changed after the sync revision last known to the
					// server. It then drops any delivery whose revision is at or below the
					// revision recorded when the plugin last wrote it. For example, with a
					// recorded 12, revision 12 is dropped and 13 is kept; an unknown id defaults
					// to 0.
					DeliveryUpdate frontDeliveryUpdate =
					ServiceFactory.Instance.FrontUpdatesService.GetFrontDeliveryUpdate(maxKnownRevisions.MaxServerKnownOrdersSyncRevision);

					// Unwind bug where already deleted delivery order will get back again
					frontDeliveryUpdate.Deliveries.RemoveAll(d => d.Revision <= lastConvertedRevisions.GetOrDefault(d.Id, 0));

					PluginContext.Log.Info(string.Format("Changed front entities count: deliveries: {0}", frontDeliveryUpdate.Deliveries.Count));

					if (frontDeliveryUpdate.Deliveries.Count > 0)
					{
						PluginContext.Log.Info("Deliveries: ");
						frontDeliveryUpdate.Deliveries.ForEach(
							d =>
								PluginContext.Log.InfoFormat(
									"Id = {0}, Number = {1}, SyncRevision = {2}, lastConvertedRevision = {3}",
									d.Id, d.Number, d.Revision, lastConvertedRevisions.GetOrDefault(d.Id, 0)));
					}

					// The checker decides which deliveries can proceed and collects per-delivery
					// problem texts, which are handled below.
					var incompatibilityDeliveryChecker = new IncompatibilityDeliveryChecker();
					var validEntities = new DeliveryUpdate();
					foreach (var @delivery in frontDeliveryUpdate.Deliveries.Where(incompatibilityDeliveryChecker.CanProceedDelivery))
					{
						validEntities.Add(@delivery);
					}

					foreach (var kvp in incompatibilityDeliveryChecker.GetDeliveryProblems())
					{
						var delivery = kvp.Key;
						var problemsPerDelivery = kvp.Value;

						// A delivery with problems is marked as a problem on the front. Its
						// comment is the existing comment plus the problems, trimmed to 1000
						// characters.
						if(problemsPerDelivery.Count > 0)
						{
							var generalProblemDescription =
								delivery.ProblemComment + " " + problemsPerDelivery.Join(" ");

							IEditSession editSession = PluginContext.Operations.CreateEditSession();
							editSession.ChangeDeliveryProblemStatus(true, delivery);
							editSession.ChangeDeliveryProblemComment(
								generalProblemDescription.TrimWithEllipsis(1000), delivery);

							PluginContext.Log.Info(string.Format("delivery Id = {0}, Number = {1} is about to get a problem: {2}",
								delivery.Id, delivery.Number, generalProblemDescription));
							// Changes are submitted with default credentials. The new revision is
							// recorded as inconsistent, so it enters the saved revisions, and this
							// plugin-made change is dropped as already known on the next pass.
							var credentials = PluginContext.Operations.GetDefaultCredentials();
							try
							{
								var submittedEntities = PluginContext.Operations.SubmitChanges(editSession, credentials);
								PluginContext.Log.InfoFormat("Trying to get inconsistent delivery revision, id = {0}, number = {1}...", delivery.Id, delivery.Number);
								int revision = submittedEntities.GetRevision<IDeliveryOrder>(delivery.Id);
								if (frontDeliveryUpdate.Deliveries.Contains(delivery))
								{
									frontDeliveryUpdate.AddInconsistentDelivery(delivery, revision);
								}

								PluginContext.Log.Info(string.Format(
									"Delivery Id = {0}, Number = {1} got a problem: {2}; updated to revision {3}",
									delivery.Id, delivery.Number, generalProblemDescription, revision));

								foreach (var problem in problemsPerDelivery)
								{
									PluginContext.Operations.AddErrorMessage(
										GetWarningOrErrorMessageHeader(delivery) + " " + problem,
										DeliveryLocalResources.Delivery);
								}
							}
							catch (EntityAlreadyInUseException)
							{
								// If the delivery is in use elsewhere, the problem is not saved.
								// The user is only told, and no inconsistent revision is recorded.
								PluginContext.Operations.AddErrorMessage(
									GetWarningOrErrorMessageHeader(delivery) + " " +
									DeliveryLocalResources.DeliveryAlreadyInUseFrontNotificationMessage + " " + problemsPerDelivery.Join(" "),
									DeliveryLocalResources.Delivery);
							}
						}
					}

					PluginContext.Log.Info(string.Format("DeliveryUpdate entities count: deliveries: {0}", validEntities.Deliveries.Count));

					if (validEntities.Deliveries.Count > 0)
					{
						PluginContext.Log.Info("Deliveries: ");
						validEntities.Deliveries.ForEach(
							d => PluginContext.Log.Info(string.Format("Id = {0}, Number = {1}", d.Id, d.Number)));
					}

					// Only stop-list entries without a product size are sent, keyed by product
					// with the remaining amount.
					IDictionary<IProduct, decimal> stopList = PluginContext.Operations.GetStopListProductsRemainingAmounts()
						.Where(s => s.Key.ProductSize == null)
						.ToDictionary(kvp => kvp.Key.Product, kvp => kvp.Value.Item1);
					// After the first successful send, only the difference from the last accepted
					// list is sent.
					StopListDto stopListToSend = lastSentStopList == null
						? // if never sent stop list on this terminal, send full stop list
							stopList.WriteFields()
						: // send diff
							StopListDiffBuilder.GetDiff(lastSentStopList, stopList).WriteFields();

					var workload = PluginContext.Operations.CalculateDeliveryTerminalWorkload()
						.WriteFields();

					var frontDeliverySettings = PluginContext.Operations.GetFrontDeliverySettings()
						.WriteFields();

					FrontDeliveryUpdate changedEntitiesDto = new FrontDeliveryUpdate(stopListToSend, workload, frontDeliverySettings);

					// Every delivery DTO carries the stored server revision rather than the front
					// revision. The DTOs are ordered by delivery id.
					List<DeliveryOrderDto> deliveriesOrders = frontDeliveryUpdate.Deliveries
						.Select(d => d.WriteFields()).Do(d => d.Revision =
							ServiceFactory.Instance.ExchangeStateStorage.GetServerEntityRevisionOrDefault(
								d.DeliveryId.GetValueOrFakeDefault()))
						.OrderBy(d => d.DeliveryId.GetValueOrFakeDefault()).ToList();
					changedEntitiesDto.DeliveryOrders.Set(deliveriesOrders);

					if (lastAppliedUpdate != null)
					{
						// Each invalid delivery from the previous apply is matched by delivery id
						// against this pass's DTOs. A fresh DTO gets the error attached; otherwise
						// the stored DTO gets the error and is sent again.
						var validLastAppliedUpdate = lastAppliedUpdate.InvalidDeliveries.GroupJoin(
							changedEntitiesDto.DeliveryOrders,
							d => d.Delivery.DeliveryId.GetValueOrFakeDefault(),
							d => d.DeliveryId.GetValueOrFakeDefault(),
							(invalidDelivery, updatedDelivery) => new { invalidDelivery, updatedDelivery = updatedDelivery.SingleOrDefault() })
							.ToList();

						var toApply = validLastAppliedUpdate.Where(d => d.updatedDelivery != null).ToList();
						var toUpdate = validLastAppliedUpdate.Where(d => d.updatedDelivery == null).ToList();

						toApply.ForEach(d => ApplyErrorToDelivery(d.updatedDelivery, d.invalidDelivery.Error));
						toUpdate.ForEach(d => ApplyErrorToDelivery(d.invalidDelivery.Delivery, d.invalidDelivery.Error));

						changedEntitiesDto.DeliveryOrders.AddRange(toUpdate.Select(d => d.invalidDelivery.Delivery));
						// Logs how many invalid deliveries are resent, with the total number of
						// invalid deliveries in parentheses.
						PluginContext.Log.Info(string.Format("Has {0}({1}) invalid deliveries to send to server.", toUpdate.Count, validLastAppliedUpdate.Count));
					}

					// Deliveries that the previous apply could not update are reported to the
					// server.
					changedEntitiesDto.NotUpdatedDeliveries.Set(ServiceFactory.Instance.ExchangeStateStorage.GetUnupdatedDeliveries());

					PluginContext.Log.Info("Sending data: " + ToLog(changedEntitiesDto) + ".");

					// The server call uses the stored maximum server revision and the built
					// update. Connection and server errors are turned into a failed Pair here
					// instead of propagating.
					var callReturn = ExecuteServiceMethodCall(() =>
						deliveryServiceClientFactory.DeliveryOrdersFrontService.LoadDeliveryOrders(maxKnownRevisions.MaxKnownServerRevision, changedEntitiesDto).CallSync(new PluginDeserializationContext()), showNotificationMessage : true, viewManager : viewManager, onCafeSessionClosing : onCafeSessionClosing);
					// On failure, the stop list, lastAppliedUpdate and stored revisions stay
					// untouched, so the next pass rebuilds and resends the same data.
					if (!callReturn.First)
					{
						return;
					}

					// The reconnect notice appears only after a pass that ended in a notified
					// connection failure.
					if (!wasLastConnectSuccessful)
					{
						PluginContext.Operations.AddNotificationMessage(
							DeliveryLocalResources.DeliveryFrontNotificationMessageOnReconnect,
							DeliveryLocalResources.Delivery);
					}
					wasLastConnectSuccessful = true;

					var serverUpdate = callReturn.Second;
					// Updated only after a successful call, so the next diff is taken against what
					// the server accepted.
					lastSentStopList = stopList;

					// Must run before ApplyDeliveryOrders, which keys received deliveries by
					// OrderId.Value.
					EnsureAllDeliveriesHaveOrderIds(serverUpdate);

					ApplyDeliveryOrders(serverUpdate, frontDeliveryUpdate, maxKnownRevisions, lastConvertedRevisions);

					IMaxKnownRevisions updatedMaxKnownRevisions = ServiceFactory.Instance.ExchangeStateStorage.GetMaxKnownRevisions();
					PluginContext.Log.InfoFormat("Exchange state after server communications is:" + Environment.NewLine +
				                             "maxKnownServerRevision = {1}" + Environment.NewLine +
				                             "maxServerKnownOrdersSyncRevision = {2}",
					                             Environment.NewLine, updatedMaxKnownRevisions.MaxKnownServerRevision,
						updatedMaxKnownRevisions.MaxServerKnownOrdersSyncRevision);

					PluginContext.Log.Info("---End server communications---");

					// Resetting this flag allows the next failure to show one error message again.
					wasLastActionSuccessful = true;
				}
			}
		}

		/// <summary>
		/// Builds a single log line summarising orders, the stop list, workload and delivery
		/// durations. A null workload is written as "null".
		/// </summary>
		private static string ToLog(FrontDeliveryUpdate fdu)
		{
			string doLog = fdu.DeliveryOrders.Any() ?
				fdu.DeliveryOrders
				.Select(d => string.Format("#{0} ({1})", d.DeliveryNumber, d.OrderId.GetValueOrFakeDefault()))
				.Join(", ")
				:
				"<empty>";

			string slLog = string.Format("Full={0}, ", fdu.StopList.IsFullUpdate) +
				"Excluded:[" + fdu.StopList.ExcludedProducts.Select(ep => ep.ToString()).Join("; ") + "], " +
				"Items:[" + fdu.StopList.Items.Select(i => i.ToString()).Join("; ") + "]";

			string wlLog = fdu.DeliveryTerminalWorkload == null ? "null"
				: "CourierWorkload=[" + String.Join(", ", fdu.DeliveryTerminalWorkload.CourierWorkload.Select(k => k.ToString())) +
				  "], " + string.Format("isTimePeak={0}, ", fdu.DeliveryTerminalWorkload.IsTimePeak) +
				  "kitchenWorkload=[" + String.Join(", ", fdu.DeliveryTerminalWorkload.KitchenWorkload.Select(k => k.ToString())) +
				  "]";

			string deliveryTerminalDurationLog =
				string.Format("Courier: '{0}' ", fdu.TerminalDeliveryDuration.CourierDeliveryTime) +
				string.Format("SelfService: '{0}'", fdu.TerminalDeliveryDuration.SelfServiceDeliveryTime);

			return "DeliveryOrders: " + doLog + "; " + "StopList: " + slLog + "; " + "WorkLoad: " + wlLog + "; " +
				   "TerminalDeliveryDuration: " + deliveryTerminalDurationLog;
		}

		/// <summary>
		/// Formats the number and expected delivery time of a delivery into the localized header
		/// that starts each per-delivery message.
		/// </summary>
		public static string GetWarningOrErrorMessageHeader(IDeliveryOrder delivery)
		{
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));

			return string.Format(DeliveryLocalResources.DeliveryFrontNotificationMessageHeaderFormat, delivery.Number,
				delivery.ExpectedDeliverTime);
		}

		/// <summary>
		/// The message is shown only when all gates passed on the latest check and the previous
		/// action succeeded, or when force is set. Either way the flag is then cleared, so a run of
		/// failures produces one message.
		/// </summary>
		private void SendErrorToFront(string error, bool force = false)
		{
			if (licenseChecked && Config.TerminalRegistered &&
				deliveryTerminalRegistered && terminalAllowed
				&& (wasLastActionSuccessful || force))
			{
				PluginContext.Operations.AddErrorMessage(error, DeliveryLocalResources.Delivery);
			}
			wasLastActionSuccessful = false;
		}

		/// <summary>
		/// Marks the DTO as a problem and appends the error on a new line to any existing problem
		/// text. The result is trimmed to 1000 characters.
		/// </summary>
		private static void ApplyErrorToDelivery(DeliveryOrderDto delivery, string error)
		{
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));

			if (error == null)
				throw new ArgumentNullException(nameof(error));

			delivery.Problem.HasProblem = true;
			var problem = string.IsNullOrEmpty(delivery.Problem.Problem) ? error
				: delivery.Problem.Problem + Environment.NewLine + error;
			PluginContext.Log.WarnFormat("Delivery with Id = {0}, Number = {1} has problem: {2}", delivery.OrderId.GetValueOrFakeDefault(),
				delivery.DeliveryNumberWrapper(), problem);
			delivery.Problem.Problem = problem.TrimWithEllipsis(1000);
		}

		#region Delivery terminal timezone

		/// <summary>
		/// Reports the local time-zone id, its IANA id and two check points. Each check point pairs
		/// a UTC instant with local wall time, one for now and one for 30 days later.
		/// </summary>
		private static DeliveryTerminalTimeZoneInfoDto GetTimeZoneInfo()
		{
			TimeZoneInfo localTimeZoneInfo = TimeZoneInfo.Local;
			var terminalTimeZoneId = localTimeZoneInfo.Id;

			TzdbDateTimeZoneSource tzdbDateTimeZoneSource = GetTzdbDateTimeZoneSource();
			PluginContext.Log.Info("TZDB " + tzdbDateTimeZoneSource.TzdbVersion + ".");

			var terminalZoneId = TimeZoneUtils.WindowsToTz(terminalTimeZoneId, tzdbDateTimeZoneSource);
			PluginContext.Log.InfoFormat("Time zone info:" + Environment.NewLine +
			                             "Windows: {1}" + Environment.NewLine +
			                             "TZ: {2}", Environment.NewLine, terminalTimeZoneId, terminalZoneId);

			var time = DateTime.UtcNow;
			var nowUtc = time;
			var nowLocal = TimeZoneInfo.ConvertTimeFromUtc(nowUtc, localTimeZoneInfo);

			var nowTimeZoneCheckInfo = new DeliveryTerminalTimeZoneCheckInfoDto(
				nowUtc.ToUnixTime(), // Получить оффсет
				nowLocal.GetIsoRepresentation());

			var theEndOfTimeUtc = time.AddDays(30);
			var theEndOfTimeLocal = TimeZoneInfo.ConvertTimeFromUtc(theEndOfTimeUtc, localTimeZoneInfo);

			var theEdnOfTimeTimeZoneCheckInfo = new DeliveryTerminalTimeZoneCheckInfoDto(
				theEndOfTimeUtc.ToUnixTime(), // Получить разницу в текущем году
				theEndOfTimeLocal.GetIsoRepresentation());

			return new DeliveryTerminalTimeZoneInfoDto(terminalZoneId, terminalTimeZoneId, nowTimeZoneCheckInfo,
				theEdnOfTimeTimeZoneCheckInfo);
		}

		/// <summary>
		/// Prefers tzdb.nzd next to the plugin assembly. If the file is missing, unreadable or
		/// invalid, the built-in NodaTime default source is used; read errors are logged first.
		/// </summary>
		private static TzdbDateTimeZoneSource GetTzdbDateTimeZoneSource()
		{
			var tzdbFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "tzdb.nzd");
			if (File.Exists(tzdbFilePath))
			{
				try
				{
					using (var tzdbFileStream = File.OpenRead(tzdbFilePath))
					{
						return TzdbDateTimeZoneSource.FromStream(tzdbFileStream);
					}
				}
				catch (UnauthorizedAccessException e)
				{
					LogTzdbException(tzdbFilePath, e);
				}
				catch (IOException e)
				{
					LogTzdbException(tzdbFilePath, e);
				}
				catch (NodaTime.Utility.InvalidNodaDataException e)
				{
					LogTzdbException(tzdbFilePath, e);
				}
			}

			return TzdbDateTimeZoneSource.Default;
		}

		private static void LogTzdbException(string tzdbFilePath, Exception e)
		{
			PluginContext.Log.Error("Couldn't read tzdb from " + tzdbFilePath + ".", e);
		}

		#endregion

		#region Check server session

		/// <summary>
		/// The license is queried once per process. If the license is missing, the host is told to
		/// shut down.
		/// </summary>
		private void CheckHasLicense()
		{
			if(licenseChecked)
			{
				return;
			}

			var callReturn = ExecuteServiceMethodCall(() =>
			{
				bool hasLicense = deliveryServiceClientFactory.DeliveryOrdersFrontService.IsCallCenterModuleLicensed().CallSync(new PluginDeserializationContext());
				if(!hasLicense)
				{
					PluginContext.Shutdown("Callcenter is not licensed. Process will be terminated.");
				}

				return true;
			});

			// Second is true whenever the call returned, so licenseChecked becomes true on any
			// successful call.
			if(callReturn.First)
			{
				licenseChecked = callReturn.Second;
			}
		}

		#region Delivery terminal registration

		/// <summary>
		/// Second gate. It requires a persisted terminal registration and caches success. A null
		/// terminal id from the server leaves it unregistered, so registration is retried on the
		/// next pass.
		/// </summary>
		private bool EnsureDeliveryTerminalRegistered()
		{
			if(!Config.TerminalRegistered)
			{
				return false;
			}

			if(deliveryTerminalRegistered)
			{
				return true;
			}

			var callReturn = ExecuteServiceMethodCall(() =>
			{
				ITerminalsGroup terminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
				PluginContext.Log.Info(string.Format("Binding to {0}", terminalsGroup.Id));
				IPriceCategory priceCategory = terminalsGroup.PriceCategory;
				// The average courier processing time is fixed at 60 minutes. The self-service
				// time is the whole minutes of the configured duration.
				var terminalSettings = new DeliveryTerminalSettingsDto
				{
					AverageDeliveryProcessingTimeInMinutes = 60,
					AverageDeliverySelfServiceProcessingTimeInMinutes = (int)Config.DefaultSelfServiceDeliveryDuration.TotalMinutes,
					Conception = Config.CurrentConception != null
						? new ConceptionDto(Config.CurrentConception.Id, Config.CurrentConception.Name)
						: null,
					Name = GetTerminalName(),
					GroupId = terminalsGroup.Id,
					FullRMSVersion = fullRmsVersion,
					ProtocolVersion = protocol.Version,
					ClientPriceCategory = priceCategory != null
						? new ClientPriceCategoryDto(priceCategory.Id)
						: null,
					TimeZoneInfo = GetTimeZoneInfo()
				};
				var result = deliveryServiceClientFactory.DeliveryOrdersFrontService
					.RegisterDeliveryTerminalWithTimeZoneCheck(Config.DepartmentId, terminalSettings)
					.CallSync(new PluginDeserializationContext());
				PluginContext.Log.Info(string.Format("Second step: delivery terminal registered with id = {0}.", result.DeliveryTerminalId));

				return result;
			});
			if(callReturn.First)
			{
				var registrationResult = callReturn.Second;
				// A time-zone mismatch reported by the server is logged and shown, but it does not
				// stop the registration.
				if (!registrationResult.TimeZoneCheckResult.IsNullOrEmpty())
				{
					PluginContext.Log.Error(registrationResult.TimeZoneCheckResult);
					PluginContext.Operations.AddErrorMessage(registrationResult.TimeZoneCheckResult, DeliveryLocalResources.Delivery);
				}

				if (registrationResult.DeliveryTerminalId != null)
				{
					var deliveryTerminalId = registrationResult.DeliveryTerminalId.Value;
					// A different terminal id means the stored revisions belong to another
					// terminal, so storage is cleared for the new id.
					if (ServiceFactory.Instance.ExchangeStateStorage.GetDeliveryTerminalId() != deliveryTerminalId)
					{
						PluginContext.Log.Info("New delivery terminal is registered. Cleaning ExchangeStorage.");
						ServiceFactory.Instance.ExchangeStateStorage.ClearDataFromStorage(deliveryTerminalId);
					}

				deliveryTerminalRegistered = true;
			}
			}

			return deliveryTerminalRegistered;
		}

		/// <summary>
		/// Registers the delivery terminal id from storage with the front, once per process. It may
		/// only be called after EnsureDeliveryTerminalRegistered returned true.
		/// </summary>
		private void EnsureDeliveryTerminalRegisteredInFront()
		{
			if(!deliveryTerminalRegistered)
			{
				throw new InvalidOperationException(
					"Cannot register delivery terminal while DeliveryTerminal is not registered in braratroRMS Server.");
			}

			if(deliveryTerminalRegisteredInFront)
			{
				return;
			}

			Guid deliveryTerminalId = ServiceFactory.Instance.ExchangeStateStorage.GetDeliveryTerminalId().Value;
			operationsServiceInternal.RegisterDeliveryTerminal(deliveryTerminalId);
			deliveryTerminalRegisteredInFront = true;

			PluginContext.Log.Info(string.Format("DeliveryTerminal ({0}) was registered in velvoBex.", deliveryTerminalId));
		}

		/// <summary>
		/// Only a true answer is cached, so a denied or failed check is asked again on every pass.
		/// </summary>
		private bool CheckTerminalAllowed()
		{
			if(terminalAllowed)
			{
				return true;
			}

			var callReturn = ExecuteServiceMethodCall(() =>
			{
				terminalAllowed = deliveryServiceClientFactory.DeliveryOrdersFrontService.AllowExchange().CallSync(new PluginDeserializationContext());
				PluginContext.Log.Info("Terminal is " + (terminalAllowed ? null : "not ") + "allowed.");

				return terminalAllowed;
			});

			return callReturn.First && terminalAllowed;
		}

		/// <summary>
		/// Asks the server for the minimum delay at most every 600 seconds. The stopwatch is
		/// restarted only after a successful call, so failures are retried on the next pass.
		/// </summary>
		private void ReevaluateLoadDeliveriesDelay()
		{
			if(stopwatch.IsRunning && stopwatch.Elapsed < brarovoPropertiesLifeTime)
			{
				PluginContext.Log.Info(string.Format("GetConnectToServerDelaySec is skipped. " +
						"Time since last call = {0} sec. ", ConvertToSec(stopwatch.Elapsed)) +
					string.Format("Minimum allowed time between GetConnectToServerDelaySec calls = {0} sec.",
						ConvertToSec(brarovoPropertiesLifeTime)));
				return; // Skip brarovo delivery delay update
			}

			var callReturn = ExecuteServiceMethodCall(() => TimeSpan.FromSeconds(deliveryServiceClientFactory
				.DeliveryOrdersFrontService.GetConnectToServerDelaySec().CallSync(new PluginDeserializationContext())));
			if(callReturn.First)
			{
			var serverDelay = callReturn.Second;

				PluginContext.Log.Info(string.Format("Restarting stopwatch = {0} sec.", ConvertToSec(stopwatch.Elapsed)));
				stopwatch.Restart();

				// Takes the larger of the server and config delays. For example, server 60 s and
				// config 30 s give 60 s. Unlike startup, the 30-second minimum is not applied
				// here.
				var newDelay = serverDelay > Config.ConnectToServerDelay ?
					serverDelay : Config.ConnectToServerDelay;

				PluginContext.Log.Info(
					string.Format("GetConnectToServerDelaySec returned minimum period allowed between delivery plugin server calls = {0} ", serverDelay.TotalSeconds) +
					string.Format("sec. Value of 'ConnectToServerDelay' config key = {0} sec. ", Config.ConnectToServerDelay.TotalSeconds) +
					string.Format("Period between delivery plugin server calls should be {0} now. Current value is {1}.",
					newDelay.TotalSeconds, loadDeliveriesDelay.TotalSeconds));

				if (!TimeSpan.Equals(loadDeliveriesDelay, newDelay))
				{
					PluginContext.Log.Info(
						string.Format(
							"Period between delivery plugin server calls is changed from old = {0} sec ",
							loadDeliveriesDelay.TotalSeconds) +
						string.Format("to new = {0} sec.", newDelay.TotalSeconds));

					loadDeliveriesDelay = newDelay;
				}
			}

		}

		/// <summary>
		/// Truncates toward negative infinity, so 29.9 s becomes 29.
		/// </summary>
		private static int ConvertToSec(TimeSpan value)
		{
			return (int)Math.Floor(value.TotalSeconds);
		}

		#endregion

		#endregion

		#region Update delivery orders
		
		/// <summary>
		/// Gives every received delivery without an order id the id of the front order with the
		/// same delivery id. If there is none, it gets a new GUID.
		/// </summary>
		private static void EnsureAllDeliveriesHaveOrderIds(ICollection<DeliveryOrderDto> deliveryOrders)
		{
			if (deliveryOrders == null)
				throw new ArgumentNullException(nameof(deliveryOrders));

			var deliveriesWithoutOrderId = deliveryOrders.Where(delivery => !delivery.OrderId.HasValue).ToList();
			if (deliveriesWithoutOrderId.IsEmpty())
				return;

			var deliveryIdToOrderId = PluginContext.Operations.GetDeliveryOrders(includeCourierInfo: true)
				.ToDictionary(order => order.DeliveryId, order => order.Id);

			foreach (var delivery in deliveriesWithoutOrderId)
			{
				Guid orderId;
				// Server promises to create order for every delivery
				delivery.OrderId = deliveryIdToOrderId.TryGetValue(delivery.DeliveryId.GetValueOrFakeDefault(), out orderId) ?
					orderId : Guid.NewGuid();
			}
		}

		/// <summary>
		/// Applies the received deliveries through UpdateHelper, logs each converted order with its
		/// sync and server revisions, and then saves the new exchange state.
		/// </summary>
		private void ApplyDeliveryOrders(ICollection<DeliveryOrderDto> deliveryOrders, DeliveryUpdate sentUpdate,
			IMaxKnownRevisions maxKnownRevisions, IDictionary<Guid, int> lastConvertedRevisions)
		{
			PluginContext.Log.Info(string.Format("Got data from server: deliveries count: {0}", deliveryOrders.Count));

			// Kept for the next pass, which resends its invalid deliveries with their errors.
			lastAppliedUpdate = updateHelper.ApplyUpdate(deliveryOrders);

			// Throws if two received deliveries share an order id. EnsureAllDeliveriesHaveOrderIds
			// guarantees none are null.
			var serverDeliveriesByOrderId = deliveryOrders.ToDictionary(d => d.OrderId.Value);

			lastAppliedUpdate.ConvertedOrdersCache.ForEach(d =>
			{
				PluginContext.Log.InfoFormat(
					"Delivery with Id = {0}, Number = {1} converted with SyncRevision = {2}, ServerRevision = {3}",
						d.Key, serverDeliveriesByOrderId[d.Key].DeliveryNumberWrapper(), d.Value,
					serverDeliveriesByOrderId[d.Key].Revision);
			});

			UpdateCurrentExchangeState(deliveryOrders, lastAppliedUpdate, sentUpdate, maxKnownRevisions, lastConvertedRevisions);
		}

		/// <summary>
		/// Saves new maximum revisions, server revisions of applied deliveries, the unupdated list
		/// and the last converted front revisions. The next pass reads all of these.
		/// </summary>
		private static void UpdateCurrentExchangeState(ICollection<DeliveryOrderDto> deliveryOrders,
			ServerEntitiesConvertResult appliedUpdate, DeliveryUpdate sentUpdate, IMaxKnownRevisions previousMaxKnownRevisions,
			IDictionary<Guid, int> previouslyConvertedRevisions)
		{
			// The maximum is taken over the received server revisions together with the stored
			// maximum, given through ContinueWith.
			var maxKnownServerRevision = deliveryOrders
				.Select(d => d.Revision)
				.ContinueWith(previousMaxKnownRevisions.MaxKnownServerRevision)
				.Max();
			// The sync maximum covers sent front revisions, revisions written for problem
			// deliveries, earlier converted revisions and the stored maximum.
			var maxKnownSyncRevision = sentUpdate.Deliveries.Select(d => d.Revision)
				.Concat(sentUpdate.InconsistentOrdersRevisions.Values)
				.Concat(previouslyConvertedRevisions.Values)
				.ContinueWith(previousMaxKnownRevisions.MaxServerKnownOrdersSyncRevision)
				.Max();
			ServiceFactory.Instance.ExchangeStateStorage.SaveMaxKnowRevisions(
				maxKnownSyncRevision,
				maxKnownServerRevision);

			// Unupdated deliveries keep their old server revision, so they are requested again and
			// reported as not updated.
			ServiceFactory.Instance.ExchangeStateStorage.AddOrUpdateServerEntitiesRevisions(
				deliveryOrders.Except(appliedUpdate.UnupdatedDeliveries, d => d.DeliveryId.GetValueOrFakeDefault()).ToDictionary(
					d => d.DeliveryId.GetValueOrFakeDefault(),
					d => d.Revision
				));

			var unupdatedDeliveries = appliedUpdate.UnupdatedDeliveries.Select(d => d.DeliveryId.GetValueOrFakeDefault());
			ServiceFactory.Instance.ExchangeStateStorage.SaveUnupdatedDeliveries(unupdatedDeliveries);

			// Replaces the stored map with this pass's inconsistent and converted revisions. The
			// next pass uses it to drop its own writes.
			var lastConvertedFrontRevisions = sentUpdate.InconsistentOrdersRevisions
				.Concat(appliedUpdate.ConvertedOrdersCache)
				.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			ServiceFactory.Instance.ExchangeStateStorage.SaveLastConvertedFrontRevisions(lastConvertedFrontRevisions);
		}

		#endregion

		#endregion

		#region Service method calls

		/// <summary>
		/// Returns (true, result) on success. Connection failures, the generic library exception
		/// and IOException return (false, default) with the no-connection message, and mark the
		/// connection lost only when notification is on. Remote-call and server exceptions return
		/// (false, default) with the exchange-failed message. Any other exception propagates.
		/// </summary>
		private Pair<bool, T> ExecuteServiceMethodCall<T>(Func<T> func, bool showNotificationMessage = false, IViewManager viewManager = null, bool onCafeSessionClosing = false)
		{
			try
			{
				return new Pair<bool, T>(true, func());
			}
			catch(ConnectionException e)
			{
				PluginContext.Log.Error("Error while calling server method. Disconnected from server. " +
					string.Format("ExceptionType = {0}, ExceptionMessage = {1}", e.GetType(), e.Message));
				if (showNotificationMessage)
				{
					wasLastConnectSuccessful = false;
				}
				ShowNotificationOrPopupMessage(DeliveryLocalResources.DeliveryFrontNoConnectionErrorMessage,
					showNotificationMessage, viewManager, onCafeSessionClosing);
				return new Pair<bool, T>(false, default(T));
			}
			catch(BrarovoRemoteCallException e)
			{
				PluginContext.Log.Error("Error while calling server method. " +
					string.Format("ExceptionType = {0}, ExceptionMessage = {1}, OriginalMessage = {2}", e.GetType(), e.Message, e.OriginalMessage));
				ShowNotificationOrPopupMessage(DeliveryLocalResources.DeliveryFrontExchangeFailedErrorMessage,
					showNotificationMessage, viewManager, onCafeSessionClosing);
				return new Pair<bool, T>(false, default(T));
			}
			catch(BrarovoServerException e)
			{
				PluginContext.Log.Error("Error while calling server method. " +
					string.Format("ExceptionType = {0}, Message = {1}", e.GetType(), e.Message));
				ShowNotificationOrPopupMessage(DeliveryLocalResources.DeliveryFrontExchangeFailedErrorMessage,
					showNotificationMessage, viewManager, onCafeSessionClosing);
				return new Pair<bool, T>(false, default(T));
			}
			catch(BrarovoException e)
			{
				PluginContext.Log.Error("Error while calling server method. " +
				                        string.Format("ExceptionType = {0}, Message = {1}", e.GetType(), e.Message));
				if (showNotificationMessage)
				{
					wasLastConnectSuccessful = false;
				}
				ShowNotificationOrPopupMessage(DeliveryLocalResources.DeliveryFrontNoConnectionErrorMessage,
					showNotificationMessage, viewManager, onCafeSessionClosing);
				return new Pair<bool, T>(false, default(T));
			}
			catch (IOException e)
			{
				PluginContext.Log.Error("Error while calling server method. " +
				                        string.Format("ExceptionType = {0}, Message = {1}", e.GetType(), e.Message));
				if (showNotificationMessage)
				{
					wasLastConnectSuccessful = false;
				}
				ShowNotificationOrPopupMessage(DeliveryLocalResources.DeliveryFrontNoConnectionErrorMessage,
					showNotificationMessage, viewManager, onCafeSessionClosing);
				return new Pair<bool, T>(false, default(T));
			}
		}

		/// <summary>
		/// During cafe-session closing with a view manager, errors appear as a popup. Otherwise
		/// they go through SendErrorToFront, but only when notification is requested; in every
		/// other case they are only logged.
		/// </summary>
		private void ShowNotificationOrPopupMessage(string message, bool showNotificationMessage, IViewManager viewManager, bool onCafeSessionClosing)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}

			if (onCafeSessionClosing && viewManager != null)
			{
				viewManager.ShowErrorPopup(string.Format(DeliveryLocalResources.DeliveryErrorMessageFormat,  message + " " + DeliveryLocalResources.ErrorOnDataExchange));
			}
			else if (showNotificationMessage)
			{
				SendErrorToFront(string.Format(DeliveryLocalResources.DeliveryErrorMessageFormat, message));
			}
		}

			#endregion

		#endregion

		/// <summary>
		/// Lower bound applied to the configured delay at startup in InitLoadDeliveriesDelay.
		/// </summary>
		private static readonly TimeSpan LoadDeliveriesDelayDefault = TimeSpan.FromSeconds(30);
	}
}
