using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data
{
    /// <summary>
    /// One remote method of the back-office server ("service", "method") with its argument names
    /// and types, registered by <see cref="AddArg"/> in the server's order. A call posts the
    /// arguments as XML through <see cref="ServerSession.CurrentSession"/>: a root element "args"
    /// holding one element per argument, named as registered. The answer is the XML of the
    /// server's result: "returnValue", "resultStatus", "errorString", "stackTrace" and
    /// "licenseInfo" under its root element.
    /// </summary>
    public class RemoteMethodCaller
    {
        private static readonly MethodInfo serializeToDocumentMethod =
            typeof(Serializer).GetMethod(nameof(Serializer.SerializeToDocument));

        private static readonly ConcurrentDictionary<Type, MethodInfo> serializeMethods =
            new ConcurrentDictionary<Type, MethodInfo>();

        private readonly string serviceName;
        private readonly string methodName;
        private readonly List<KeyValuePair<string, Type>> args = new List<KeyValuePair<string, Type>>();

        public RemoteMethodCaller(string serviceName, string methodName)
        {
            if (serviceName == null)
            {
                throw new ArgumentNullException(nameof(serviceName));
            }
            if (methodName == null)
            {
                throw new ArgumentNullException(nameof(methodName));
            }
            this.serviceName = serviceName;
            this.methodName = methodName;
        }

        /// <summary>
        /// Receives the licence information the server sends with an answer; set by the licence
        /// service adapter while it lives. The information goes to the licence client unchanged.
        /// </summary>
        public static Action<LicenseInfoResult> DoUpdateLicenseInfo { get; set; }

        /// <summary>
        /// Registers the next argument; calls pass their values in the order of registration.
        /// </summary>
        public void AddArg(string name, Type type)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            args.Add(new KeyValuePair<string, Type>(name, type));
        }

        /// <summary>
        /// A call object that runs later (sync or async) with these argument values.
        /// </summary>
        public IServiceMethodCall<T> CreateCall<T>(params object[] values)
        {
            return new Brarovo.Framework.ServiceApi.ServiceMethodCall<T>(this, values);
        }

        /// <summary>
        /// Runs the call on a worker thread; the task's AsyncState is <paramref name="asyncState"/>.
        /// </summary>
        public Task<T> Call<T>(object[] values, object asyncState, TimeSpan? requestTimeout = null)
        {
            return Task.Factory.StartNew(state => Call<T>(null, Guid.NewGuid(), requestTimeout, values), asyncState,
                TaskCreationOptions.LongRunning);
        }

        public T Call<T>(Guid callId, TimeSpan? timeout, object[] values)
        {
            return Call<T>(null, callId, timeout, values);
        }

        /// <summary>
        /// Runs the call on this thread and returns its result; entities of the answer are
        /// resolved through <paramref name="context"/> (a new one when null).
        /// </summary>
        /// <exception cref="BrarovoServiceConnectionException">The server could not be reached.</exception>
        /// <exception cref="BrarovoServiceInternalException">The server answered with an error or a warning.</exception>
        public T Call<T>(IDeserializationContext context, Guid callId, TimeSpan? timeout, object[] values)
        {
            return (T)Invoke(typeof(T), context, callId, timeout, values);
        }

        public void CallAsync<T>(object[] values, Action<T> resultHandler, AsyncErrorHandler errorHandler,
            IDeserializationContext deserializationContext = null)
        {
            Run(typeof(T), values, result => resultHandler?.Invoke((T)result), errorHandler, Guid.NewGuid(),
                deserializationContext);
        }

        public void CallAsync(object[] values, Action resultHandler, AsyncErrorHandler errorHandler,
            IDeserializationContext deserializationContext = null)
        {
            Run(typeof(object), values, result => resultHandler?.Invoke(), errorHandler, Guid.NewGuid(),
                deserializationContext);
        }

        /// <summary>
        /// Runs the call on a worker thread under <paramref name="callId"/>, by which the server
        /// can cancel it; the result comes as the first item of the array.
        /// </summary>
        public void CallAsync<T>(object[] values, AsyncResultHandler resultHandler, AsyncErrorHandler errorHandler,
            Guid callId, IDeserializationContext context)
        {
            Run(typeof(T), values, result => resultHandler?.Invoke(result), errorHandler, callId, context);
        }

        private void Run(Type resultType, object[] values, Action<object> onResult, AsyncErrorHandler errorHandler,
            Guid callId, IDeserializationContext context)
        {
            Task.Factory.StartNew(() =>
            {
                object result;
                try
                {
                    result = Invoke(resultType, context, callId, null, values);
                }
                catch (Exception e)
                {
                    errorHandler?.Invoke(true, e);
                    return;
                }
                onResult(result);
            }, TaskCreationOptions.LongRunning);
        }

        private object Invoke(Type resultType, IDeserializationContext context, Guid callId, TimeSpan? timeout,
            object[] values)
        {
            values = values ?? new object[0];
            if (values.Length != args.Count)
            {
                throw new ArgumentException(string.Format("{0}.{1} takes {2} arguments, {3} given", serviceName,
                    methodName, args.Count, values.Length), nameof(values));
            }
            var session = ServerSession.CurrentSession;
            if (session == null)
            {
                throw new BrarovoServiceConnectionException(ConnectionResult.CONNECTION_ERROR,
                    "No connection to the server", null);
            }

            var request = session.CreateRequest(serviceName, methodName, callId, timeout);
            var body = WriteArgs(values);
            request.ContentLength = body.Length;
            try
            {
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    return ReadResult(stream, resultType, context ?? new DeserializationContext(),
                        request.RequestUri.ToString());
                }
            }
            catch (WebException e)
            {
                throw BrarovoServiceConnectionException.Create(e);
            }
        }

        private byte[] WriteArgs(object[] values)
        {
            var xml = new StringBuilder();
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("args");
                for (var i = 0; i < values.Length; i++)
                {
                    var arg = args[i];
                    serializeMethods.GetOrAdd(arg.Value, t => serializeToDocumentMethod.MakeGenericMethod(t))
                        .Invoke(null, new[] { values[i], writer, arg.Key });
                }
                writer.WriteEndElement();
            }
            return Encoding.UTF8.GetBytes(xml.ToString());
        }

        private object ReadResult(Stream stream, Type resultType, IDeserializationContext context, string requestUri)
        {
            object returnValue = null;
            var status = ServiceResultStatus.SUCCESS;
            string errorString = null;
            string stackTrace = null;
            LicenseInfoResult licenseInfo = null;
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                reader.MoveToContent();
                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement();
                    while (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case "returnValue":
                                returnValue = Serializer.Deserialize(resultType, reader, context, false);
                                break;
                            case "resultStatus":
                                status = (ServiceResultStatus)Serializer.Deserialize(typeof(ServiceResultStatus),
                                    reader, context, false);
                                break;
                            case "errorString":
                                errorString = (string)Serializer.Deserialize(typeof(string), reader, context, false);
                                break;
                            case "stackTrace":
                                stackTrace = (string)Serializer.Deserialize(typeof(string), reader, context, false);
                                break;
                            case "licenseInfo":
                                licenseInfo = (LicenseInfoResult)Serializer.Deserialize(typeof(LicenseInfoResult),
                                    reader, context, false);
                                break;
                            default:
                                reader.Skip();
                                break;
                        }
                    }
                }
            }

            if (licenseInfo != null)
            {
                DoUpdateLicenseInfo?.Invoke(licenseInfo);
            }
            if (status != ServiceResultStatus.SUCCESS)
            {
                throw new BrarovoServiceInternalException(string.Format("{0}.{1} failed on the server ({2}): {3}{4}",
                    serviceName, methodName, requestUri, errorString, stackTrace == null ? "" : Environment.NewLine + stackTrace))
                {
                    AdditionalMesssage = errorString,
                    IsWarning = status == ServiceResultStatus.WARNING,
                };
            }
            return returnValue;
        }
    }
}
