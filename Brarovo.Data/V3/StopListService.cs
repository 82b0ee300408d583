/*
 * Wraps the getStopListUpdate operation of StopListService, which takes one int named
 * knownRevision and returns a StopListUpdateDto. One RemoteMethodCaller built in the constructor
 * backs all three GetStopListUpdate overloads.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    internal class StopListService : IStopListService
    {
        internal StopListService()
        {
            this.getStopListUpdateCaller = new RemoteMethodCaller("StopListService", "getStopListUpdate");
            this.getStopListUpdateCaller.AddArg("knownRevision", typeof(int));
        }

        /// <summary>
        /// knownRevision is boxed from int into the object array. Any int, including zero or a
        /// negative value, is passed on without a range check here.
        /// </summary>
        public IServiceMethodCall<StopListUpdateDto> GetStopListUpdate(int knownRevision)
        {
            return
              this.getStopListUpdateCaller.CreateCall<StopListUpdateDto>(new object[]
                                              {
                                                knownRevision
                                              });
        }

        public void GetStopListUpdate(int knownRevision, AsyncErrorHandler errorHandler, Action<StopListUpdateDto> resultHandler)
        {
            this.getStopListUpdateCaller.CallAsync<StopListUpdateDto>(
                new object[]
                {
                    knownRevision
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// asyncState is required and requestTimeout defaults to null. Both are forwarded as given.
        /// </summary>
        public Task<StopListUpdateDto> GetStopListUpdate(int knownRevision, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getStopListUpdateCaller.Call<StopListUpdateDto>(new object[]
            {
                knownRevision
            }, asyncState, requestTimeout);
        }

        private readonly RemoteMethodCaller getStopListUpdateCaller;
    }
}
