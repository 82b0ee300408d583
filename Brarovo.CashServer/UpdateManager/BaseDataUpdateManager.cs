using System;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using log4net;

namespace Brarovo.CashServer.UpdateManager
{
    /// <summary>
    /// Asks the server for one kind of data and hands the answer to the service that keeps it.
    /// </summary>
    /// <typeparam name="T">Type of the server's answer.</typeparam>
    internal abstract class BaseDataUpdateManager<T>
    {
        private readonly ILog log;

        protected BaseDataUpdateManager()
        {
            log = LogFactory.Instance.GetLogger(GetType());
        }

        protected static IServiceFactory Services => ServiceFactory.Instance;

        /// <summary>
        /// Logged when the call or the processing of its answer fails.
        /// </summary>
        protected abstract string ErrorMessage { get; }

        protected abstract IServiceMethodCall<T> CreateMethodCall();

        protected abstract void ProcessResult(T result);

        /// <summary>
        /// The entities the answer names are taken from the cash server's own entities.
        /// </summary>
        protected virtual IDeserializationContext CreateDeserializationContext()
        {
            return new DeserializationContext(Services.EntitiesManager);
        }

        /// <summary>
        /// Calls the server and processes its answer; a failure is logged with
        /// <see cref="ErrorMessage"/> and the data kept so far stays as it is.
        /// </summary>
        /// <returns>True when the answer was processed.</returns>
        public bool Update()
        {
            try
            {
                ProcessResult(CreateMethodCall().CallSync(CreateDeserializationContext()));
                return true;
            }
            catch (Exception e)
            {
                log.Error(ErrorMessage, e);
                return false;
            }
        }
    }
}
