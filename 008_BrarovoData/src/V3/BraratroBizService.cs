/*
 * Wraps BraratroBizService's single getCheckExchange operation, which takes no arguments and
 * yields a CheckExchange. The constructor creates one RemoteMethodCaller with no AddArg calls, and
 * that caller backs all three GetCheckExchange overloads. Each overload sends an empty argument
 * array and differs only in delivering the result as a call object, through callbacks, or as a
 * Task.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Client stub for BraratroBizService, which has a single remote method with no arguments.
    /// </summary>
    internal class BraratroBizService : IBraratroBizService
    {
        internal BraratroBizService()
        {
            this.getCheckExchangeCaller = new RemoteMethodCaller("BraratroBizService", "getCheckExchange");
        }

        public IServiceMethodCall<CheckExchange> GetCheckExchange()
        {
            return
              this.getCheckExchangeCaller.CreateCall<CheckExchange>(new object[]
                                              {
                                              });
        }

        public void GetCheckExchange(AsyncErrorHandler errorHandler, Action<CheckExchange> resultHandler)
        {
            this.getCheckExchangeCaller.CallAsync<CheckExchange>(
                new object[]
                {
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// This is the only GetCheckExchange overload that accepts a timeout. A null value, the
        /// default, is forwarded to Call unchanged.
        /// </summary>
        public Task<CheckExchange> GetCheckExchange(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getCheckExchangeCaller.Call<CheckExchange>(new object[]
            {
            }, asyncState, requestTimeout);
        }

        private readonly RemoteMethodCaller getCheckExchangeCaller;
    }
}
