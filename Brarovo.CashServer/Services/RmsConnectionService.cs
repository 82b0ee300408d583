/*
 * Keeps and publishes the cash server's connection state to the central server, and handles
 * terminal registration with it. Connect starts one background thread that builds a server session
 * from the configured URL, authorizes, and retries every ReconnectDelay until it succeeds or
 * Dispose cancels it. Both that thread and the update service's status events write through
 * UpdateConnectionState, so CurrentState subscribers and the status properties see one shared
 * (status, result, message) value. Registration either uses entered credentials or a connection
 * code: the code is first resolved into terminal id, agent id and server URL in the config, then
 * registration runs against that URL.
 */
using log4net;
using Brarovo.CashServer.Agent;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.ConnectionManager;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.UpdateOnStart;
using Brarovo.Common.Extensions;
using Brarovo.Common.Services.ConnectionCode;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Security.UserSessions.ClientImpl;
using IxteMex.Localization.Resources;
using System;
using System.Reactive.Subjects;
using System.Threading;

namespace Brarovo.CashServer.Services
{
   /// <summary>
   /// Интерфейс сервиса фронта.
   /// </summary>
   internal sealed class RmsConnectionService : ServiceBase, IRmsConnectionService, IInitable, IDisposable
   {
      /// <summary>
      /// Таймаут, через который производить переподключение к серверу, если не получилось подключиться
      /// в прошлый раз.
      /// </summary>
      private static readonly TimeSpan ReconnectDelay = TimeSpan.FromMinutes(1);

      /// <summary>
      /// Поток подключения к серверу.
      /// </summary>
      private readonly Thread connectThread;

      /// <summary>
      /// Cancelled by Dispose; the connect thread checks its token between steps and waits on its
      /// handle, so cancellation ends both an attempt and the reconnect pause.
      /// </summary>
      private readonly CancellationTokenSource cancellationTokenSource;

      /// <summary>
      /// Фабрика.
      /// </summary>
      private IServiceClientFactory ServiceClientFactory { get; }

      private IRmsUpdateService RmsUpdateService { get; }
      private IConfigService ConfigService { get; }
      private ICurrentUserService CurrentUserService { get; }
      private IAuthenticationTokenStore AuthenticationTokenStore { get; }

      #region Состояние

      /// <summary>
      /// Starts as Disconnected with CONNECTION_ERROR and no message, so new subscribers get that
      /// value until the first change is published.
      /// </summary>
      private readonly BehaviorSubject<(ConnectionStatus, ConnectionResult, string)> state =
         new BehaviorSubject<(ConnectionStatus, ConnectionResult, string)>((ConnectionStatus.Disconnected, ConnectionResult.CONNECTION_ERROR, string.Empty));
      /// <summary>
      /// Serializes the compare-and-publish in UpdateConnectionState, because the connect thread
      /// and update-service events can both call it.
      /// </summary>
      private readonly object syncObj = new object();

      #endregion

      /// <summary>
      /// Публичный конструктор.
      /// </summary>
      public RmsConnectionService(IServiceClientFactory serviceClientFactory, IRmsUpdateService rmsUpdateService, IConfigService configService, IServiceProvider serviceProvider, IAuthenticationTokenStore authenticationTokenStore, ICurrentUserService currentUserService)
         : base(serviceProvider, LogFactory.Instance.GetLogger<DBVersion>())
      {
         ServiceClientFactory = serviceClientFactory;
         RmsUpdateService = rmsUpdateService;
         ConfigService = configService;
         AuthenticationTokenStore = authenticationTokenStore;
         CurrentUserService = currentUserService;
         cancellationTokenSource = new CancellationTokenSource();
         // The thread is created once here and can be started only once, so Connect works a single
         // time per instance; a second Start throws.
         connectThread = new Thread(ConnectThreadEntry) { Name = GetType().Name };
      }

      public void Init()
      {
         // Init must run before status events can reach this service; Dispose removes the same
         // handler.
         RmsUpdateService.ConnectionStatusChanged += UpdateManagerConnectionStatusChanged;
      }
      /// <summary>
      /// Освобождает ресурсы.
      /// </summary>
      public void Dispose()
      {
         RmsUpdateService.ConnectionStatusChanged -= UpdateManagerConnectionStatusChanged;

         // Cancels and waits for the connect thread before the session is dropped, so a running
         // attempt cannot publish Connected after disconnect.
         StopConnectThread();

         ServerSession.Disconnect();
         // Completes the subject, ending every subscription; any later state update would go to a
         // completed subject.
         state.OnCompleted();

         Log.Debug("RmsConnectionService disposed");
      }

      #region ConnectionResult to message string conversion
      /// <summary>
      /// Turns a server connection result into a localized user message; any value not listed,
      /// SUCCESS included, maps to the unknown-error text.
      /// </summary>
      private static string ConnectionResultToString(ConnectionResult result)
      {
         switch (result)
         {
            case ConnectionResult.AUTH_FAILED:
               return CommonLocalResources.WrongUsernameOrPassword;

            case ConnectionResult.CONNECTION_ERROR:
               return CommonLocalResources.ConnectionError;

            case ConnectionResult.LICENSE_EXPIRED:
               return CommonLocalResources.ServerLicenseIsExpired;

            case ConnectionResult.WAITING_LICENSE:
               return CommonLocalResources.ServerIsWaitingForALicence;

            case ConnectionResult.INCORRECT_BACK_VERSION:
               return CommonLocalResources.SoftwareVersionIsOutOfDate;

            case ConnectionResult.INCORRECT_SERVER_VERSION:
               return CommonLocalResources.ServerVersionIsOutOfDate;

            case ConnectionResult.INTERNAL_ERROR:
               return CommonLocalResources.SoftwareInternalError;

            case ConnectionResult.TERMINAL_NOT_REGISTERED:
               return CommonLocalResources.TerminalNotRegistered;

            case ConnectionResult.WRONG_EDITION:
               return CommonLocalResources.WrongEdition;
            case ConnectionResult.SERVER_STARTING_UP:
               return CommonLocalResources.ServerStartingUp;
            case ConnectionResult.DB_UPGRADING:
               return CommonLocalResources.DbUpgrading;
            default:
               return CommonLocalResources.UnknownErrorOcured;
         }
      }
      #endregion

      #region Connecting thread
      /// <summary>
      /// Loops until one attempt succeeds or the token is cancelled; each failure publishes an
      /// Disconnected (or Error) state, then waits ReconnectDelay before building a new session from the
      /// current config URL.
      /// </summary>
      private void ConnectThreadEntry(object connectParamsObj)
      {
         // The callback comes from Connect; a null one is replaced by a no-op so the calls below
         // need no null checks.
         var changeStateCallback = (Action<string>)connectParamsObj ?? (_ => { });
         var ct = cancellationTokenSource.Token;

         while (true)
         {
            // Read again on every attempt, so a server URL changed in the config between retries
            // is used by the next attempt.
            var serverUrl = ConfigService.CashServerConfig.ServerUrl.ToString();
            Log.DebugFormat("Try establish connection [{0}]", serverUrl);
            try
            {
               // Checks sit before each slow step so a cancel during DoConnect or Authorize stops
               // the loop before Connected is published.
               ct.ThrowIfCancellationRequested();

               ServerSession.DoConnect(new FrontServerSession(serverUrl, ConfigService, AuthenticationTokenStore, CurrentUserService));

               ct.ThrowIfCancellationRequested();
               // Authorization is made synchronous here; a failure surfaces as one of the
               // exceptions caught below and leads to a retry.
               ServiceClientFactory.AuthorizationService.Authorize().CallSync();

               ct.ThrowIfCancellationRequested();
               UpdateConnectionState(ConnectionStatus.Connected, ConnectionResult.SUCCESS, string.Empty);

               // The callback gets a progress message only on success; on failure it gets an error
               // text.
               changeStateCallback(CommonLocalResources.ServerDataRequest);
               Log.Debug("Connected");
               break;
            }
            catch (BrarovoServiceConnectionException e)
            {
               Log.Warn("ConnectionException occurred: " + e);
               UpdateConnectionState(ConnectionStatus.Disconnected, e.Result, ConnectionResultToString(e.Result));
               // Passes the stored message, which equals the new one only if UpdateConnectionState
               // actually published a change.
               changeStateCallback(ConnectionError);
            }
            catch (BrarovoServiceInternalException e)
            {
               Log.Warn("BrarovoServiceInternalException occurred: " + e);
               UpdateConnectionState(ConnectionStatus.Disconnected, ConnectionResult.INTERNAL_ERROR, CommonLocalResources.ServerError);
               changeStateCallback(ConnectionError);
            }
            catch (OperationCanceledException)
            {
               Log.Debug("Establish connection process canceled");
               UpdateConnectionState(ConnectionStatus.Disconnected, ConnectionResult.CONNECTION_ERROR, CommonLocalResources.OperationCanceled);
               // Cancellation is the only failure that leaves the loop; every other exception
               // falls through to the pause and another attempt.
               break;
            }
            catch (Exception e)
            {
               Log.Warn("Undefined exception occurred on connect: " + e);
               UpdateConnectionState(ConnectionStatus.Error, ConnectionResult.INTERNAL_ERROR, e.Message);
               changeStateCallback(e.Message);
            }

            Log.DebugFormat("Pause for reconect {0}", ReconnectDelay);
            // Returns early when the token is cancelled; the next iteration then throws at the
            // first check and exits through the cancel branch.
            ct.WaitHandle.WaitOne(ReconnectDelay);
         }
      }

      private void StopConnectThread()
      {
         cancellationTokenSource.Cancel();
         // Joining only a live thread covers a service that was never connected, whose thread was
         // never started.
         if (connectThread.IsAlive)
         {
            connectThread.Join();
         }
      }
      #endregion

      #region Events handlers
      /// <summary>
      /// Handler for the update service's status events; an error with a
      /// BrarovoServiceConnectionException keeps its result, any other error is reported as
      /// CONNECTION_ERROR.
      /// </summary>
      private void UpdateManagerConnectionStatusChanged(bool error, Exception e)
      {
         Log.DebugFormat("Connection status changed. Has errors: {0}", error);
         if (error)
         {
            var result = e is BrarovoServiceConnectionException re ? re.Result : ConnectionResult.CONNECTION_ERROR;
            UpdateConnectionState(ConnectionStatus.Disconnected, result, ConnectionResultToString(result));
         }
         else
         {
            UpdateConnectionState(ConnectionStatus.Connected, ConnectionResult.SUCCESS, string.Empty);
         }
      }
      #endregion

      #region new approach
      public IObservable<(ConnectionStatus, ConnectionResult, string)> CurrentState => state;
      /// <summary>
      /// Each property reads the subject's current value, so it reflects the last published tuple,
      /// not every attempt.
      /// </summary>
      public string ConnectionError => state.Value.Item3;
      public ConnectionStatus ConnectionStatus => state.Value.Item1;
      public ConnectionResult ConnectionResult => state.Value.Item2;

      public ServerConfigParams GetDefaultServerConfigParams()
      {
         // Defaults use the configured URL and connection code with the fixed user name admin and
         // an empty password and last parameter.
         return new ServerConfigParams(ConfigService.CashServerConfig.ServerUrl.ToString(), "admin",
            string.Empty, ConfigService.CashServerConfig.ConnectionCode, string.Empty);
      }

      public void Connect(Action<string> changeStateCallback)
      {
         Log.Debug("Start connection thread");
         connectThread.Start(changeStateCallback);
      }
      /// <summary>
      /// Publishes only when status or result differ from the current value; a new message with the
      /// same pair is dropped. For example, a first failure with Disconnected and CONNECTION_ERROR
      /// matches the initial value and is not published.
      /// </summary>
      private void UpdateConnectionState(ConnectionStatus status, ConnectionResult result, string errorMessage)
      {
         lock (syncObj)
         {
            if (state.Value.Item1 == status && state.Value.Item2 == result)
               return;

            state.OnNext((status, result, errorMessage));
         }
      }

      /// <summary>
      /// Validates an existing registration with the stored token. Only InvalidToken and
      /// TerminalLocked give a failed result; UrlIncorrect and LoginPasswordIncorrect are logged
      /// and still return success, so startup goes on without a checked connection.
      /// </summary>
      public RegistrationResult CheckTerminalRegistration(Uri serverUrl)
      {
         if (serverUrl == null)
            throw new ArgumentNullException(nameof(serverUrl));

         var config = ConfigService.CashServerConfig;
         var data = new RegisterTerminalData
         {
            ServerUrl = serverUrl.ToString(),
            TerminalId = config.TerminalId,
            Token = AuthenticationTokenStore.TryLoadStoredToken(config.TerminalId)
         };

         var registrationResult = TerminalRegistrator.RegisterTerminal(data, out var token);

         if (registrationResult == RegisterTerminalResult.InvalidToken)
         {
            // A rejected token is removed and the terminal marked unregistered, so a later run has
            // to register again.
            AuthenticationTokenStore.ClearStoredToken(config.TerminalId);
            config.TerminalRegistered = false;

            Log.WarnFormat("The terminal registration has been reset.");
         }

         if (registrationResult == RegisterTerminalResult.UrlIncorrect)
         {
            Log.WarnFormat("Starting without connection to the server and registration checking.");
         }

         if (registrationResult == RegisterTerminalResult.LoginPasswordIncorrect)
         {
            Log.WarnFormat("Starting without connection to the server and registration checking. Login or password incorrect.");
         }

         if (registrationResult == RegisterTerminalResult.InvalidToken ||
             registrationResult == RegisterTerminalResult.TerminalLocked)
         {
            return new RegistrationResult(false, registrationResult.GetErrorDescription());
         }

         if (registrationResult == RegisterTerminalResult.Ok)
         {
            Log.InfoFormat("Terminal registration is valid.");
         }

         // Reached only for results other than InvalidToken and TerminalLocked; a token returned
         // by the registrator replaces the stored one.
         if (token != null)
         {
            AuthenticationTokenStore.SaveToken(config.TerminalId, token);
         }

         return new RegistrationResult(true, null);
      }

      public RegistrationResult RegisterTerminal(ServerConfigParams serverConfig)
      {
         // With a connection code, the code must first resolve to terminal data; this also
         // rewrites serverConfig's URL and clears its credentials.
         if (!serverConfig.Code.IsNullOrEmpty() &&
            !TryGetTerminalInfoIfRequired(serverConfig, out var errorMessage))
         {
            return new RegistrationResult(false, errorMessage);
         }

         var config = ConfigService.CashServerConfig;
         var serverParams = new RegisterTerminalData
         {
            ServerUrl = serverConfig.Code.IsNullOrEmpty() ? serverConfig.ServerUrl : config.ServerUrl.ToString(),
            UserName = serverConfig.UserName,
            UserPassword = serverConfig.UserPassword,
            AgentId = config.AgentId,
            TerminalId = config.TerminalId,
            TerminalName = Environment.MachineName,
            ConnectionCode = serverConfig.Code
         };
         var result = TerminalRegistrator.RegisterTerminal(serverParams, out var token);

         if (result != RegisterTerminalResult.Ok)
         {
            return new RegistrationResult(false, result.GetErrorDescription());
         }

         // An Ok result has to come with a token, since it is the terminal's credential for later
         // connections.
         if (string.IsNullOrEmpty(token))
         {
            throw new BrarovoException($"The token must be specified if the registration result is {result}");
         }

         AuthenticationTokenStore.SaveToken(serverParams.TerminalId, token);

         // Registering with credentials marks the terminal as not code-based; a code registration
         // keeps the flag set in TryGetTerminalInfoIfRequired.
         if (serverConfig.Code.IsNullOrEmpty())
         {
            config.TerminalWithConnectionCode = false;
         }

         config.TerminalRegistered = true;
         // The registration URL becomes the configured server URL; it has to be absolute or the
         // Uri constructor throws before Save.
         config.ServerUrl = new Uri(serverParams.ServerUrl, UriKind.Absolute);
         config.Save();

         return new RegistrationResult(true, null);
      }

      /// <summary>
      /// Asks the code service for terminal data only when the terminal is not yet code-based;
      /// otherwise it reuses the config values from an earlier code lookup.
      /// </summary>
      private bool TryGetTerminalInfoIfRequired(ServerConfigParams prms, out string errorMessage)
      {
         var config = ConfigService.CashServerConfig;
         errorMessage = null;

         if (!config.TerminalWithConnectionCode)
         {
            var terminalInfo = ConnectionCodeService.GetTerminalInfo(prms.Code, out var serviceError);

            if (terminalInfo == null)
            {
               // A failed lookup with reason None gives a null message, so the caller returns a
               // failed result with no text.
               errorMessage = GetConnectByCodeErrorMessage(serviceError);
               return false;
            }

            config.TerminalId = terminalInfo.TerminalId;
            config.AgentId = terminalInfo.AgentId;
            // The returned URL is normalized with http as the default scheme and only http and
            // https accepted, then stored with the ids and the code flag.
            config.ServerUrl = new Uri(
               UriNormalizer.NormalizeUrl(terminalInfo.ServerUrl, Uri.UriSchemeHttp, new[] { Uri.UriSchemeHttp, Uri.UriSchemeHttps }));
            config.TerminalWithConnectionCode = true;
            config.Save();
         }

         //Передаем в конфиг-параметры не введенные пользователем, а полученные с сервера URL, логин и пароль.
         prms.ServerUrl = config.ServerUrl.ToString();
         prms.UserName = null;
         prms.UserPassword = null;

         return true;
      }

      /// <summary>
      /// Maps a code-service failure to a localized message; the two service-error texts are
      /// formatted with the service host name.
      /// </summary>
      private static string GetConnectByCodeErrorMessage(ConnectionCodeServiceFailReason error)
      {         
         switch (error)
         {
            case ConnectionCodeServiceFailReason.None:
               return null;
            case ConnectionCodeServiceFailReason.CodeNotFound:
               return CommonUILocalResources.CodeNotFound;
            case ConnectionCodeServiceFailReason.CodeWasUsed:
               return CommonUILocalResources.CodeWasUsed;
            case ConnectionCodeServiceFailReason.InternalServiceError:
               return string.Format(CommonUILocalResources.InternalConnectionCodeServiceErrorFormat, "code-service.example");
            case ConnectionCodeServiceFailReason.ServiceUnavailable:
               return string.Format(CommonUILocalResources.ConnectionCodeServiceUnavailableErrorFormat, "code-service.example");
            default:
               return CommonUILocalResources.ConnectionCodeServiceUnexpectedError;
         }
      }
      #endregion
   }
}
