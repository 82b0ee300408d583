/*
 * Sends JSON requests over HTTP to a POS service and turns its HTTP status codes into typed
 * exceptions. Callers go through Execute. It fails fast while exchange is disabled, checks the
 * stored settings, pushes them to the server once while the settingsChanged flag is set, then
 * posts to the v2 API through InternalExecute. After a 401 it fetches an access token and retries
 * once. Two volatile flags and the cached token are shared by every call: Ping can raise
 * settingsChanged, DisablePosExchange clears dataExchangeEnabled, and RequestSettingsUpdate or
 * ForceSynchronize set it again. SendUsageData drains stored monitoring events on a background
 * task through the same Execute path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Quarimex.Pos.Contracts;
using Quarimex.Pos.Contracts.Data;
using Quarimex.Pos.Contracts.Data.Requests;
using Quarimex.Pos.Contracts.Exceptions;
using JetBrains.Annotations;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.BraratroCard51.Converters;
using Brarovo.CashServer.Services.BraratroCard51.Exceptions;
using Brarovo.CashServer.Services.BraratroCard51.Helpers;
using Brarovo.CashServer.Services.BraratroCard51.Monitoring;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Control;
namespace Brarovo.CashServer.Services.BraratroCard51
{
    /// <summary>
    /// Колер braratroCard (старого).
    /// </summary>
    public sealed class BraratroCard51Caller
    {
        /// <summary>
        /// Изменился ли объект настроек POS-сервера.
        /// </summary>
        private volatile bool settingsChanged = true;
        /// <summary>
        /// Файл лога.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(BraratroCard51Caller));
        /// <summary>
        /// Включена ли выгрузка данных POS-сервера.
        /// </summary>
        private volatile bool dataExchangeEnabled = true;
        /// <summary>
        /// Включена ли выгрузка данных POS-сервера.
        /// </summary>
        public bool DataExchangeEnabled
        {
            get { return dataExchangeEnabled; }
        }

        /// <summary>
        /// Блокировочный объект при отправке данных мониторинга в braratroCard
        /// </summary>
        private object SendUsageDataLockObject { get; } = new object();
        
        /// <summary>
        /// Source and sink of the availability events that SendUsageData uploads; it is set once in
        /// the constructor and never replaced.
        /// </summary>
        [NotNull]
        private IBraratroCardMonitoringService MonitoringService { get; }

        /// <summary>
        /// Null until AuthorizeOnPos succeeds. After that it is sent on every request, including
        /// Ping and the token request itself, and it is only replaced by the next successful
        /// authorization after another 401.
        /// </summary>
        private string accessToken;

        /// <summary>
        /// Both are read from configuration on each access, not cached. They are used only to tag
        /// the monitoring events sent by SendUsageData.
        /// </summary>
        private Guid TerminalId => ServiceFactory.Instance.Config.CashServerConfig.TerminalId;
        private Guid AgentId => ServiceFactory.Instance.Config.CashServerConfig.AgentId;

        public BraratroCard51Caller([NotNull] IBraratroCardMonitoringService monitoringService)
        {
            MonitoringService = monitoringService;
        }

        /// <summary>
        /// Sets both flags, so the next Execute is no longer blocked and pushes the settings before
        /// its own request. Ping only raises the flag and never pushes.
        /// </summary>
        public void RequestSettingsUpdate()
        {
            settingsChanged = true;
            dataExchangeEnabled = true;
        }

        /// <summary>
        /// The push happens only while settingsChanged is set. The department check throws before
        /// the flag is cleared, so a missing department block leaves the flag set and the push is
        /// tried again on the next call.
        /// </summary>
        public void UpdatePosSettingsIfNeeded([NotNull] Data.BraratroCard51.IBraratroCard51Settings braratroCard51Settings)
        {
            if (braratroCard51Settings == null)
                throw new ArgumentNullException(nameof(braratroCard51Settings));
            if (!settingsChanged)
                return;
            if (braratroCard51Settings.CurrentDepartmentSpecificSettings == null)
                throw new InvalidOperationException("braratroCard (old) Settings not specified for current department.");

            // Cleared before the call so concurrent callers skip the update; the catch below sets
            // it back on failure so the next call retries.
            settingsChanged = false;
            // A successful or attempted push turns exchange back on. Execute checks the flag
            // before it gets here, so only RequestSettingsUpdate and ForceSynchronize can reach
            // this step while exchange is disabled.
            dataExchangeEnabled = true;

            // The department CRM id acts as the POS login; AuthorizeOnPos sends the same value
            // with the same department password.
            var login = ServiceFactory.Instance.Config.RestarauntDepartment.CrmId;

            Log.Info($"Settings used: Login [{login}], braratroCard server [{braratroCard51Settings.MainServerAddress}]");

            // UseDefaultMqCredentials nulls all five MQ fields together. The timeout is cut to
            // whole seconds by the int cast, so an operation timeout of 90.7 seconds is sent as
            // 90.
            var settings = new QuarimexPosSettings
                               {
                                   Login = login,
                                   Password = braratroCard51Settings.CurrentDepartmentSpecificSettings.Password,
                                   MainServerHost = braratroCard51Settings.MainServerAddress,
                                   MqProtocol = braratroCard51Settings.UseDefaultMqCredentials ? null : braratroCard51Settings.MqProtocol,
                                   MqHost = braratroCard51Settings.UseDefaultMqCredentials ? null : braratroCard51Settings.MqHost,
                                   MqPort = braratroCard51Settings.UseDefaultMqCredentials ? null : braratroCard51Settings.MqPort,
                                   MqLogin = braratroCard51Settings.UseDefaultMqCredentials ? null : braratroCard51Settings.MqLogin,
                                   MqPassword = braratroCard51Settings.UseDefaultMqCredentials ? null : braratroCard51Settings.MqPassword,
                                   ClientProtocol = ClientProtocol.V1,
                                   ClientTimeoutInSeconds = (int)ServiceFactory.Instance.BraratroCard51Config.OperationTimeout.TotalSeconds,
                                   Locale = Framework.Localization.Localizer.Culture.Name,
                               };

            try
            {
                // The push goes straight to InternalExecute, so it gets no authorization retry,
                // and its string result is discarded. When called from Execute, a 401 here reaches
                // Execute's general handler and becomes a connection error.
                InternalExecute<string>("api/v1/posConfiguration/updateSettings", () => new { Body = settings });
            }
            catch (WrongPosSettingsException)
            {
                // Binding to another organization stops all exchange until RequestSettingsUpdate
                // or ForceSynchronize turns it back on.
                DisablePosExchange(BrarovoCard5LocalResources.PosBindedToAnotherOrganization);
                throw new BraratroCard51CallerException(
                    BrarovoCard5LocalResources.PosBindedToAnotherOrganization,
                    QuarimexFaultReason.General);
            }
            catch
            {
                settingsChanged = true;
                throw;
            }

        }

        /// <summary>
        /// Sends a GET with no body and does not check dataExchangeEnabled, so it still reports
        /// state while exchange is off. A missing response is not logged here, but it still throws
        /// BraratroCard51CallerException instead of returning an unavailable state.
        /// </summary>
        public ConnectionState Ping()
        {
            var pingResult = InternalExecute<PingResult>("api/v1/posConfiguration/ping", null, isGetRequest: true, logExceptions: false);

            // OR keeps a pending update flag set; the server reporting absent settings forces a
            // push on the next Execute.
            settingsChanged |= pingResult.IsPosSettingsAbsent;

            // Absent optional fields fall back to fixed values: no processing problem, RabbitMQ
            // counted available whenever the server is not offline, and the client counted as the
            // latest version.
            return ConnectionState.CreatePosServerAvailable(
                isOffline: pingResult.IsOffline,
                isOfflineNotSupported: pingResult.IsOfflineNotSupported,
                lastExchangeDate: pingResult.LastExchangeDate,
                isProblemProcessingRequest: pingResult.IsProblemProcessingRequest ?? default,
                rabbitMqAvailable: pingResult.IsRabbitMqAvailable ?? !pingResult.IsOffline,
                isLastVersion: pingResult.IsLatestVersion ?? true,
                lastSyncError: pingResult.LastSyncError,
                isDataExchangeEnabled: dataExchangeEnabled);
        }

        /// <summary>
        /// Skips Execute entirely, so the final call gets neither the disabled check nor the
        /// exception translation; server faults reach the caller in their raw InternalExecute form.
        /// </summary>
        public void ForceSynchronize()
        {
            // Re-enables exchange before the settings push, so a forced sync also recovers from a
            // disabled state.
            dataExchangeEnabled = true;
            // If the flag is already clear, no settings are pushed and only the synchronize call
            // is made. Null settings from the factory end in ArgumentNullException.
            UpdatePosSettingsIfNeeded(ServiceFactory.Instance.BraratroCard51.Settings);

            InternalExecute<string>("api/v1/posConfiguration/forceSynchronize", null);
        }

        /// <summary>
        /// Wraps the body as an object with a single Body property, so the JSON sent has the form
        /// {"Body": ...}. The string result is thrown away.
        /// </summary>
        public void Execute<TRequest>(string path, [NotNull] TRequest body)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));
            // The lambda captures body, so serialization waits until InternalExecute runs. After a
            // 401 the lambda is called a second time for the retry.
            Execute<string>(path, () => new { Body = body });
        }

        [UsedImplicitly]
        public void Execute(string path, [NotNull] Func<object> getBodyFunc)
        {
            Execute<string>(path, getBodyFunc);
        }

        /// <summary>
        /// Order inside: settings checks, the pending settings push, then the request, with one
        /// token refresh on 401. Every exception except WrongPosSettingsException leaves as
        /// BraratroCard51CallerException.
        /// </summary>
        public TResult Execute<TResult>(string path, [NotNull] Func<object> getBodyFunc)
        {
            // Disabled after a protocol mismatch or a binding conflict; every call fails fast
            // until re-enabled.
            if (!dataExchangeEnabled)
            {
                throw new BraratroCard51CallerException(
                    BrarovoCard5LocalResources.DataExchangeWithPosDisabled,
                    QuarimexFaultReason.General);
            }

            try
            {
                var braratroCard51Settings = ServiceFactory.Instance.BraratroCard51.Settings;
                if (braratroCard51Settings == null)
                {
                    Log.Warn("braratroCard (old) Settings not exists.");
                    throw new BraratroCard51CallerException(
                        BrarovoCard5LocalResources.BraratroCard51SettingsNotExists,
                        QuarimexFaultReason.General);
                }
                if (braratroCard51Settings.CurrentDepartmentSpecificSettings == null)
                {
                    Log.Warn("braratroCard (old) Settings not specified for current department.");
                    throw new BraratroCard51CallerException(
                        BrarovoCard5LocalResources.BraratroCard51SettingsNotSpecifiedForCurrentDepartment,
                        QuarimexFaultReason.General);
                }

                // Only the stored address is checked here; the request itself goes to
                // GetBraratroCardPosServiceAddress, which may prefer the config file address. This
                // exception falls into the general catch and surfaces as a connection error.
                if (braratroCard51Settings.MainServerAddress.IsNullOrEmpty()) throw new InvalidOperationException("Quarimex server address is not defined.");

                UpdatePosSettingsIfNeeded(braratroCard51Settings);
                try
                {
                    // Callers pass paths relative to the v2 API; SendUsageData passes a leading
                    // slash, giving a double slash in the URL.
                    return InternalExecute<TResult>(@"/api/v2/" + path, getBodyFunc);
                }
                catch (AuthorizationRequiredException)
                {
                    // Only one retry is made. A second 401, or a failed token request, throws from
                    // inside the catch block, so this try's handlers don't see it and the outer
                    // general catch reports a connection error.
                    AuthorizeOnPos(braratroCard51Settings);
                    return InternalExecute<TResult>(@"/api/v2/" + path, getBodyFunc);
                }
            }
            catch (BraratroCard51CallerException)
            {
                // Already carries a user message; rethrown so the general catch does not replace
                // it with a connection error.
                throw;
            }
            catch (TimeoutException ex)
            {
                Log.Error(ex);
                throw new BraratroCard51CallerException(BrarovoCard5LocalResources.ServiceTimeoutError,
                                                    QuarimexFaultReason.General);
            }
            catch (WrongProtocolVersionException ex)
            {
                Log.Error(ex);
                // A protocol mismatch disables exchange until the settings update is requested
                // again.
                DisablePosExchange(BrarovoCard5LocalResources.WrongProtocolVersion);
                throw new BraratroCard51CallerException(BrarovoCard5LocalResources.WrongProtocolVersion,
                                                    QuarimexFaultReason.General);
            }
            catch (WrongPosSettingsException ex)
            {
                Log.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw new BraratroCard51CallerException(BrarovoCard5LocalResources.ConnectionFailedError,
                                                    QuarimexFaultReason.General);
            }
        }

        /// <summary>
        /// Builds the request, sends it synchronously and maps the status code to a result or an
        /// exception. logExceptions only silences the log for a missing response; the exceptions
        /// thrown stay the same.
        /// </summary>
        private TResult InternalExecute<TResult>([NotNull] string methodPath, [CanBeNull] Func<object> getBodyFunc, bool isGetRequest = false, bool logExceptions = true)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                // A null base address is treated as an empty string by the concatenation, so the
                // endpoint is just the relative path. WebRequest.Create cannot parse that as a URI
                // and throws.
                var endpoint = GetBraratroCardPosServiceAddress(ServiceFactory.Instance.BraratroCard51.GetBraratroCardPosServiceAddress()) + methodPath;
                WebRequest request = WebRequest.Create(endpoint);
                request.Method = isGetRequest ? "GET" : "POST";
                request.ContentType = "application/json";
                // The token is only set after a 401 triggers AuthorizeOnPos; until then requests
                // go without it.
                if (accessToken != null)
                    request.Headers.Add("AccessToken", accessToken);

                try
                {
                    // A missing current group must not stop the call, so the header is skipped and
                    // the error only logged.
                    var grpsId = ServiceFactory.Instance.Config.Group.Current.Id;
                    request.Headers.Add("terminalGroupId", grpsId.ToString());
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to get terminalGroupId", ex);
                }

                if (getBodyFunc != null)
                {
                    // ContentLength is the UTF-8 byte count, not the character count; for example,
                    // "é" counts as two bytes. It must be set before GetRequestStream opens the
                    // stream.
                    var requestBody = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(getBodyFunc.Invoke(), RestSharpJsonNetSerializer.GetSettings()));
                    request.ContentLength = requestBody.Length;
                    request.GetRequestStream().Write(requestBody, 0, requestBody.Length);
                }
                else
                    request.ContentLength = 0;
                Exception responseReadException = null;
                HttpWebResponse response;
                try
                {
                    // For error statuses GetResponse throws WebException. Its Response still holds
                    // the HTTP reply, which is why 401, 409, 417 and fault statuses reach the
                    // switch below.
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    responseReadException = e;
                    response = e.Response as HttpWebResponse;
                }
                // A null status means no HTTP response at all (connection failure); WebException
                // responses with a status code are still handled by code below.
                using (response)
                {
                switch (response?.StatusCode)
                {
                    case HttpStatusCode.OK:
                        // The whole 200 body is deserialized as TResult. For string results the
                        // server must send a JSON string.
                        return JsonHelper.FromJsonStream<TResult>(response.GetResponseStream());
                    case HttpStatusCode.Unauthorized:
                        throw new AuthorizationRequiredException();
                    case HttpStatusCode.ExpectationFailed:
                        using (StreamReader reader = new StreamReader(response.GetResponseStream() ?? Stream.Null))
                        {
                            // For 417, the whole body is read and its "message" field becomes the
                            // exception text. Execute then logs it and disables exchange.
                            throw new WrongProtocolVersionException(JObject.Parse(reader.ReadToEnd())[@"message"].ToString());
                        }
                    case HttpStatusCode.Conflict:
                        // Conflict means this terminal is bound to another organization;
                        // UpdatePosSettingsIfNeeded turns that into disabling exchange, while
                        // Execute only logs and rethrows it.
                        throw new WrongPosSettingsException();
                    case null:
                        if (logExceptions)
                            Log.Error("Response read exception. Response is null for '" + endpoint + "' :", responseReadException);
                        throw new BraratroCard51CallerException(BrarovoCard5LocalResources.ConnectionFailedError, QuarimexFaultReason.General);
                }
                // Any status not matched above is read as a service fault body, so its front
                // message and fault reason reach the caller; an unreadable body becomes a generic
                // connection error.
                QuarimexServiceFault serviceFault;
                try
                {
                    serviceFault = JsonHelper.FromJsonStream<QuarimexServiceFault>(response.GetResponseStream());
                }
                catch (Exception e)
                {
                    Log.Error("Call error:");
                    Log.Error(response);
                    Log.Error("Read error exception:");
                    Log.Error(e);
                    throw new BraratroCard51CallerException(BrarovoCard5LocalResources.ConnectionFailedError, QuarimexFaultReason.General);
                }
                var frontMessage = serviceFault.FrontMessage;
                Log.Error(serviceFault.ErrorMessage);
                // Execute's first catch rethrows this unchanged, so the server's FrontMessage
                // reaches the caller as sent, while ErrorMessage only goes to the log.
                throw new BraratroCard51CallerException(frontMessage, serviceFault.FaultReason);
                }
            }
            finally
            {
                // Runs after success and after every exception, so each call's duration is logged
                // whatever the outcome.
                Log.Info($"Call {methodPath} took {sw.ElapsedMilliseconds} ms");
            }
        }

        /// <summary>
        /// Converts the terminal id, the client protocol number and a literal 1 to strings with
        /// string.Format, and builds the request together with the CRM login, the department
        /// password, the main version and the machine name. If the request throws, the old token
        /// stays in place.
        /// </summary>
        private void AuthorizeOnPos([NotNull] Data.BraratroCard51.IBraratroCard51Settings braratroCard51Settings)
        {
            var request = new AccessTokenRequest(
                ServiceFactory.Instance.Config.RestarauntDepartment.CrmId,
                braratroCard51Settings.CurrentDepartmentSpecificSettings.Password,
                string.Format("{0}",ServiceFactory.Instance.Config.CashServerConfig.TerminalId),
                string.Format("{0}", (int)CommonConstants.CurrentClientProtocol),
                string.Format("{0}", (byte)1),
                EnvironmentHelper.GetMainVersion(),
                Environment.MachineName);

            // Goes to InternalExecute directly, so a 401 here is not retried and passes up to
            // Execute's general catch.
            accessToken = InternalExecute<string>(@"/api/v2/accessToken", () => new { Body = request });
            Log.Info("AccessToken updated");
        }

        /// <summary>
        /// Clears the flag that Execute checks first and pushes the message to the front end. Every
        /// later Execute fails with DataExchangeWithPosDisabled until the flag is set again.
        /// </summary>
        private void DisablePosExchange(string errorMessage)
        {
            dataExchangeEnabled = false;
            OperationsHelper.SendErrorToFront(errorMessage);
        }

        [CanBeNull]
        public static string GetBraratroCardPosServiceAddress(string addressFromSettings)
        {
            try
            {
                var address = ServiceFactory.Instance.BraratroCard51Config.PosServerAddress;
                // The config file address overrides the one from settings when it is not blank.
                var addressForConnect = !address.IsNullOrWhiteSpace() ? address : addressFromSettings;
                if (addressForConnect.IsNullOrWhiteSpace())
                    return null;
                string host;
                var port = 7001;
                string scheme = @"http";
                if (IPAddress.TryParse(addressForConnect, out var ipAddress))
                {
                    // A parsed IP keeps the default http scheme and port 7001, just like a bare
                    // host name.
                    host = ipAddress.ToString();
                }
                else
                {
                    // ReSharper disable once UseObjectOrCollectionInitializer
                    var uri = new Uri(addressForConnect, UriKind.RelativeOrAbsolute);
                    if (uri.IsAbsoluteUri)
                    {
                        if (uri.HostNameType == UriHostNameType.Unknown)
                        {
                            Log.ErrorFormat("Invalid POS address '{0}'.", addressForConnect);
                            return null;
                        }

                        // An absolute URI keeps its own scheme and port, and the default port of
                        // the scheme when none is given, not 7001.
                        port = uri.Port;
                        host = uri.Host;
                        scheme = uri.Scheme;
                    }
                    else
                    {
                        if (Uri.CheckHostName(addressForConnect) == UriHostNameType.Unknown)
                        {
                            Log.ErrorFormat("Invalid POS address '{0}'.", addressForConnect);
                            return null;
                        }

                        host = addressForConnect;
                    }
                }
                // The root URI's AbsoluteUri ends in a slash, so a method path without a leading
                // slash joins it with exactly one separator.
                UriBuilder builder = new UriBuilder(scheme, host, port);
                return builder.Uri.AbsoluteUri;
            }
            catch (Exception e)
            {
                Log.Error($"Failed to build POS server address from '{addressFromSettings}'", e);
                return null;
            }
        }
        
        /// <summary>
        /// Returns at once; the upload runs on the thread pool. The lambda runs synchronously, so
        /// TryEnter and Exit happen on the same thread, which Monitor requires.
        /// </summary>
        public void SendUsageData()
        {
            Log.Info("SendUsageData");
            var batchSize = 10;
            Task.Run(() =>
                 {
                     // Only one upload runs at a time; overlapping calls return at once instead of
                     // queueing.
                     if (!Monitor.TryEnter(SendUsageDataLockObject))
                     {
                          return;
                     }
                     try
                     {
                         while (true)
                         {
                             // Batches of 10 are sent until the service returns none.
                             var events = MonitoringService.GetPosAvailabilityChangedEvents(batchSize);
                             // An empty batch is the only normal way out of the loop; any
                             // exception ends it too.
                             if (!events.Any())
                             {
                                 return;
                             }

                             // Each batch is tagged with the terminal and agent ids read from
                             // configuration at that moment.
                             var request = new PostFrontMonitoringDataRequest(
                                 PosAvailabilityEventConverter.ToApi(events, TerminalId, AgentId));

                             // Events are deleted only after a successful send, so a failure
                             // leaves them for the next call; a failure ends the loop and is only
                             // logged.
                             Execute("/postFrontMonitoringData", request);
                             // Only the ids of the batch just sent are deleted. An exception here
                             // faults the task and leaves those events stored, so they are sent
                             // again next time.
                             var selectedIds = events.Select(e => e.Id).ToList();
                             MonitoringService.DeletePosAvailabilityChangedEvents(selectedIds);
                         }
                     }
                     finally
                     {
                         Monitor.Exit(SendUsageDataLockObject);
                     }
                 })
                .ContinueWith(t =>
                 {
                     if (t.IsFaulted)
                     {
                         // t.Exception is the AggregateException that wraps whatever Execute or
                         // the monitoring service threw.
                         Log.Error($"{nameof(this.SendUsageData)} failed: {t.Exception}");
                     }
                 });
        }
    }
}
