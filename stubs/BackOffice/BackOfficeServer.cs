// Stand-in for the back-office server's HTTP side, in the form the cash server's client code uses
// (005 TerminalRegistrator, 011 ServerSession and RemoteMethodCaller): POST {base}/launcher registers
// a terminal or checks its token; POST {base}/services/{service}/{method} runs a remote method, its
// arguments and its answer written by the library's XML serializer. Each request is logged to stdout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace BackOffice
{
    public sealed class BackOfficeServer : IDisposable
    {
        /// <summary>The path of the cash server config's default server address.</summary>
        public const string BasePath = "/brarovo";

        private static readonly MethodInfo serializeToDocumentMethod =
            typeof(Serializer).GetMethod(nameof(Serializer.SerializeToDocument));

        /// <summary>How long an agent's task request is held (our choice: well within the client's 100 s default timeout).</summary>
        private static readonly TimeSpan AgentTaskWait = TimeSpan.FromSeconds(30);

        private readonly HttpListener listener = new HttpListener();
        private readonly BackOfficeData data;
        private readonly Dictionary<string, RemoteMethod> methods;

        public BackOfficeServer(BackOfficeData data, int port)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
            listener.Prefixes.Add("http://127.0.0.1:" + port + BasePath + "/");
            listener.Prefixes.Add("http://localhost:" + port + BasePath + "/");
            methods = new Dictionary<string, RemoteMethod>
            {
                // The id of the authorization command.
                ["authorization/authorize"] = new RemoteMethod(typeof(Guid?), args => Guid.NewGuid()),
                // The server's fingerprints: its database id (which the entities revisions belong to) and the rest.
                ["authorization/getCurrentFingerPrints"] = new RemoteMethod(typeof(ServerFingerPrintsInfo), args => data.FingerPrints),
                // An agent asks for its next task or posts a task's result.
                ["agent/processRequest"] = new RemoteMethod(typeof(ServerResponse), args => ProcessAgentRequest((AgentRequest)args[0]),
                    typeof(AgentRequest)),
                // The back-office entities after a revision (fromRevision, timeoutMillis, useRawEntities).
                ["update/getEntitiesUpdate"] = new RemoteMethod(typeof(EntitiesUpdate), args => data.GetUpdate((int)args[0]),
                    typeof(int), typeof(int), typeof(bool?)),
                // Returns once there are entities after the revision, or when the timeout has passed.
                ["update/waitEntitiesUpdate"] = new RemoteMethod(typeof(object), args => WaitUpdate((int)args[0], (int)args[1]),
                    typeof(int), typeof(int), typeof(bool?)),
                // The front's repositories (corporated properties, ...) after a revision.
                ["compositeUpdate/getFrontCompositeUpdateCached"] = new RemoteMethod(typeof(FrontCompositeUpdate),
                    args => data.GetCompositeUpdate((int)args[0]), typeof(int)),
                // A server property by its name (null when the data set does not set it).
                ["brarovoSetup/getServerProperty"] = new RemoteMethod(typeof(string), args => data.ServerProperty((string)args[0]), typeof(string)),
                // The customers and streets after the caller's local revisions.
                ["brdDataLoading/getAllBrdData"] = new RemoteMethod(typeof(BrdDataLoadingResponse),
                    args => data.GetBrdData((BrdDataLoadingRequest)args[0]), typeof(BrdDataLoadingRequest)),
                // The EGAIS entities after a revision (revisionFrom, dateFrom).
                ["egaisEntities/getEgaisEntitiesUpdate"] = new RemoteMethod(typeof(EgaisEntitiesUpdate),
                    args => data.GetEgaisUpdate((int)args[0]), typeof(int), typeof(DateTime?)),
                // The price list after a revision (knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules).
                ["priceLists/getPriceListUpdate"] = new RemoteMethod(typeof(PriceListUpdateDto), args => data.GetPriceListUpdate((int)args[0]),
                    typeof(int), typeof(DateTime?), typeof(DateTime?), typeof(bool), typeof(HashSet<DepartmentEntity>),
                    typeof(HashSet<Product>), typeof(HashSet<Guid>)),
                // The stop list after a revision.
                ["stopList/getStopListUpdate"] = new RemoteMethod(typeof(StopListUpdateDto), args => data.GetStopListUpdate((int)args[0]), typeof(int)),
                // The backup of a group's front entities (customers, streets, reserves, deliveries).
                ["frontUpdate/getBackup"] = new RemoteMethod(typeof(FrontEntitiesBackup),
                    args => data.GetBackup((FrontEntitiesBackupRequest)args[0]), typeof(FrontEntitiesBackupRequest)),
                // The front's entities sent up (update, pendingItemsCount): taken, not kept.
                ["frontUpdate/importFrontData"] = new RemoteMethod(typeof(object), args => Taken(((EntitiesUpdate)args[0]).Items.Count, null),
                    typeof(EntitiesUpdate), typeof(int)),
                ["frontUpdate/performBatchUpdate"] = new RemoteMethod(typeof(bool), args => Taken(((List<CachedEntity>)args[0]).Count, true),
                    typeof(List<CachedEntity>)),
                // No licence is held: every licence connection asked for is refused.
                ["licensing/getConnection"] = new RemoteMethod(typeof(GetConnectionResult),
                    args => new GetConnectionResult((Guid?)args[0], "No licence", false, (int?)args[1]), typeof(Guid?), typeof(int?)),
                ["licensing/getConnections"] = new RemoteMethod(typeof(LicenseConnectionResponse),
                    args => new LicenseConnectionResponse(LicenseConnectionResultType.UNLICENSED, FirstModule((List<LicenseConnectionRequest>)args[0])),
                    typeof(List<LicenseConnectionRequest>)),
                ["licensing/isValidConnectionIdForModule"] = new RemoteMethod(typeof(bool), args => false, typeof(Guid?), typeof(int?)),
                ["licensing/releaseConnections"] = new RemoteMethod(typeof(object), args => null, typeof(ICollection<Guid>)),
            };
        }

        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "BackOffice" }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            Console.WriteLine("{0} {1}", request.HttpMethod, path);
            try
            {
                var local = path.StartsWith(BasePath + "/", StringComparison.Ordinal) ? path.Substring(BasePath.Length) : path;
                var parts = local.Split('/');
                if (request.HttpMethod == "POST" && local == "/launcher")
                {
                    Launcher(context);
                }
                else if (request.HttpMethod == "POST" && parts.Length == 4 && parts[1] == "services")
                {
                    Service(context, Uri.UnescapeDataString(parts[2]), Uri.UnescapeDataString(parts[3]));
                }
                else
                {
                    Answer(context.Response, HttpStatusCode.NotFound, "text/plain", "Not found: " + path);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Answer(context.Response, HttpStatusCode.InternalServerError, "text/plain", e.Message);
            }
        }

        /// <summary>
        /// A token check passes for the terminal's own token; a registration, for a user's login and
        /// password hash, and answers the terminal's token in its header. Refusals are 401 with the reason.
        /// </summary>
        private void Launcher(HttpListenerContext context)
        {
            var body = XElement.Load(context.Request.InputStream);
            Guid.TryParse((string)body.Element("launcherUuid"), out var terminalId);
            var token = (string)body.Element("token");
            var login = (string)body.Element("loginName");
            LauncherServletAuthFailureReasonCode reason;
            if (token != null)
            {
                if (token == data.TokenOf(terminalId))
                {
                    Answer(context.Response, HttpStatusCode.OK, "application/xml", new XElement("result", "ok").ToString());
                    return;
                }
                reason = LauncherServletAuthFailureReasonCode.TERMINAL_TOKEN_INVALID;
            }
            else if (login != null && data.FindUser(login, (string)body.Element("passwordHash")) != null)
            {
                Guid.TryParse((string)body.Element("agentId"), out var agentId);
                context.Response.AddHeader(RPCHeaders.TERMINAL_TOKEN.Name,
                    data.Register(terminalId, agentId == Guid.Empty ? (Guid?)null : agentId, (string)body.Element("launcherName")));
                Answer(context.Response, HttpStatusCode.OK, "application/xml", new XElement("result", "ok").ToString());
                return;
            }
            else
            {
                reason = login != null
                    ? LauncherServletAuthFailureReasonCode.LOGIN_OR_PASSWORD_INCORRECT
                    : LauncherServletAuthFailureReasonCode.TERMINAL_NOT_REGISTERED;
            }
            context.Response.AddHeader(LauncherServletResponseHttpHeaders.AUTH_FAILURE_REASON_CODE.Name, reason.ToString());
            Answer(context.Response, HttpStatusCode.Unauthorized, "text/plain", reason.ToString());
        }

        private void Service(HttpListenerContext context, string service, string method)
        {
            var authResult = Authenticate(context.Request.Headers);
            if (authResult != ConnectionResult.SUCCESS)
            {
                context.Response.AddHeader(RPCHeaders.AUTH_RESULT.Name, authResult.ToString());
                Answer(context.Response, HttpStatusCode.Unauthorized, "text/plain", authResult.ToString());
                return;
            }
            if (!methods.TryGetValue(service + "/" + method, out var remoteMethod))
            {
                WriteResult(context.Response, null, null, ServiceResultStatus.ERROR,
                    service + "." + method + " is not served by the back-office stand-in");
                return;
            }
            var args = ReadArgs(context.Request.InputStream, remoteMethod.ArgTypes);
            WriteResult(context.Response, remoteMethod.Run(args), remoteMethod.ResultType, ServiceResultStatus.SUCCESS, null);
        }

        /// <summary>A registered terminal by its token, or a user by login and password hash.</summary>
        private ConnectionResult Authenticate(System.Collections.Specialized.NameValueCollection headers)
        {
            var login = headers[RPCHeaders.LOGIN.Name];
            if (Guid.TryParse(headers[RPCHeaders.TERMINAL_ID.Name], out var terminalId) && login == null)
            {
                var token = headers[RPCHeaders.TERMINAL_TOKEN.Name];
                return token != null && token == data.TokenOf(terminalId)
                    ? ConnectionResult.SUCCESS
                    : ConnectionResult.TERMINAL_NOT_REGISTERED;
            }
            return login != null && data.FindUser(login, headers[RPCHeaders.PASSWORD_HASH.Name]) != null
                ? ConnectionResult.SUCCESS
                : ConnectionResult.AUTH_FAILED;
        }

        /// <summary>The "args" element's children, in the order the method declares them.</summary>
        private static object[] ReadArgs(Stream stream, Type[] types)
        {
            var args = new object[types.Length];
            var context = new DeserializationContext();
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                reader.MoveToContent();
                if (reader.IsEmptyElement)
                {
                    return args;
                }
                reader.ReadStartElement("args");
                for (var i = 0; i < types.Length && reader.MoveToContent() == XmlNodeType.Element; i++)
                {
                    args[i] = Serializer.Deserialize(types[i], reader, context, false);
                }
            }
            return args;
        }

        private static void WriteResult(HttpListenerResponse response, object value, Type type, ServiceResultStatus status, string error)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("result");
                if (type != null)
                {
                    serializeToDocumentMethod.MakeGenericMethod(type).Invoke(null, new[] { value, writer, "returnValue" });
                }
                Serializer.SerializeToDocument(status, writer, "resultStatus");
                if (error != null)
                {
                    Serializer.SerializeToDocument(error, writer, "errorString");
                }
                writer.WriteEndElement();
            }
            Answer(response, HttpStatusCode.OK, "application/xml", text.ToString());
        }

        private static void Answer(HttpListenerResponse response, HttpStatusCode status, string contentType, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = (int)status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private object WaitUpdate(int fromRevision, int timeoutMillis)
        {
            if (fromRevision >= data.Revision)
            {
                // The data set does not change: nothing comes before the timeout.
                Thread.Sleep(Math.Max(0, timeoutMillis));
            }
            return null;
        }

        /// <summary>
        /// An agent's task request gets the data set's next task for one of its devices, or, when none is
        /// left, is held for <see cref="AgentTaskWait"/> and answered with a timeout; a posted result is logged.
        /// </summary>
        private ServerResponse ProcessAgentRequest(AgentRequest request)
        {
            if (request is AgentPostResult result)
            {
                Console.WriteLine("  agent {0}: result of task {1}: {2} success={3} {4}", request.AgentId, result.TaskId,
                    result.GetType().Name, result.Success, result.Message);
                return new ServerResponse(true);
            }
            var task = data.TakeAgentTask(request.AgentId);
            if (task != null)
            {
                Console.WriteLine("  agent {0}: task {1} ({2}) for device {3}", request.AgentId, task.Id, task.GetType().Name, task.DeviceId);
                return task;
            }
            Thread.Sleep(AgentTaskWait);
            return new TimeoutResponse(true);
        }

        private static object Taken(int count, object result)
        {
            Console.WriteLine("  {0} front entities taken", count);
            return result;
        }

        private static int? FirstModule(List<LicenseConnectionRequest> requests)
        {
            return requests != null && requests.Count > 0 ? requests[0].ModuleId : (int?)null;
        }

        private sealed class RemoteMethod
        {
            public RemoteMethod(Type resultType, Func<object[], object> run, params Type[] argTypes)
            {
                ResultType = resultType;
                Run = run;
                ArgTypes = argTypes;
            }

            public Type ResultType { get; }

            public Func<object[], object> Run { get; }

            public Type[] ArgTypes { get; }
        }
    }
}
