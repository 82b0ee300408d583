/*
 * Wraps two FindFaceService operations, identifyPhoto and registerGuestPhoto, which both take one
 * string argument named imageData and return a string. Each operation has its own
 * RemoteMethodCaller built in the constructor. Each exposes the same three overloads: a call
 * object from CreateCall, callbacks through CallAsync, and a Task from Call.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    internal class FindFaceService : IFindFaceService
    {
        internal FindFaceService()
        {
            this.identifyPhotoCaller = new RemoteMethodCaller("FindFaceService", "identifyPhoto");
            // Both operations register the same argument name and type, so their callers differ
            // only in the method name passed above.
            this.identifyPhotoCaller.AddArg("imageData", typeof(string));
            this.registerGuestPhotoCaller = new RemoteMethodCaller("FindFaceService", "registerGuestPhoto");
            this.registerGuestPhotoCaller.AddArg("imageData", typeof(string));
        }

        /// <summary>
        /// imageData is passed as the single array element in whatever form the caller holds it.
        /// This stub applies no encoding, length or null check.
        /// </summary>
        public IServiceMethodCall<string> IdentifyPhoto(string imageData)
        {
            return
              this.identifyPhotoCaller.CreateCall<string>(new object[]
                                              {
                                                imageData
                                              });
        }

        public void IdentifyPhoto(string imageData, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            this.identifyPhotoCaller.CallAsync<string>(
                new object[]
                {
                    imageData
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// asyncState is required and requestTimeout defaults to null. Both go to Call unchanged.
        /// </summary>
        public Task<string> IdentifyPhoto(string imageData, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.identifyPhotoCaller.Call<string>(new object[]
            {
                imageData
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// This has the same shape as IdentifyPhoto but is bound to registerGuestPhotoCaller.
        /// Because the arguments are identical, using the other field here would compile without
        /// error and reach the other remote method.
        /// </summary>
        public IServiceMethodCall<string> RegisterGuestPhoto(string imageData)
        {
            return
              this.registerGuestPhotoCaller.CreateCall<string>(new object[]
                                              {
                                                imageData
                                              });
        }

        public void RegisterGuestPhoto(string imageData, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            this.registerGuestPhotoCaller.CallAsync<string>(
                new object[]
                {
                    imageData
                },
                resultHandler,
                errorHandler,
                null);
        }

        public Task<string> RegisterGuestPhoto(string imageData, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.registerGuestPhotoCaller.Call<string>(new object[]
            {
                imageData
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Each of the two fields is readonly and assigned once in the constructor.
        /// </summary>
        private readonly RemoteMethodCaller identifyPhotoCaller;

        private readonly RemoteMethodCaller registerGuestPhotoCaller;
    }
}
