/*
 * Builds one RemoteMethodCaller for each remote method of the "braratroCard" service. Each public
 * method hands that caller an Object array of its arguments in one of three ways: CreateCall
 * returns an IServiceMethodCall, CallAsync reports through an error handler and a result handler,
 * and Call returns a Task. The callers are created and given their argument names and types in the
 * constructor and are only read after that. All four methods yield Object, so none of them gives
 * the caller a typed result.
 */
using System;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Proxy for the "braratroCard" remote service; each operation exists in three forms (deferred
    /// call, callback, task) that share one caller per method.
    /// </summary>
    internal class BraratroCardService : IBraratroCardService
    {
        /// <summary>
        /// One readonly caller for each remote method, set once in the constructor. The created,
        /// deleted and modified callers each take a single string argument named "comment".
        /// </summary>
        private readonly RemoteMethodCaller fireBraratroCardObjectCreatedCaller;
        private readonly RemoteMethodCaller fireBraratroCardObjectDeletedCaller;
        private readonly RemoteMethodCaller fireBraratroCardObjectModifiedCaller;
        /// <summary>
        /// This is the only caller here whose argument is a wrapped settings object rather than a
        /// string.
        /// </summary>
        private readonly RemoteMethodCaller updateBraratroCardSettingsCaller;

        internal BraratroCardService()
        {
            // The first string names the service and the second names the remote method. The three
            // call forms of the matching C# method share this pair.
            fireBraratroCardObjectCreatedCaller =
                new RemoteMethodCaller("braratroCard", "fireBraratroCardObjectCreated");
            // AddArg registers the argument's name and type. The Object arrays built below carry
            // only values, so they line up with these registrations by position.
            fireBraratroCardObjectCreatedCaller.AddArg("comment", typeof (String));
            fireBraratroCardObjectDeletedCaller =
                new RemoteMethodCaller("braratroCard", "fireBraratroCardObjectDeleted");
            fireBraratroCardObjectDeletedCaller.AddArg("comment", typeof (String));
            fireBraratroCardObjectModifiedCaller =
                new RemoteMethodCaller("braratroCard", "fireBraratroCardObjectModified");
            fireBraratroCardObjectModifiedCaller.AddArg("comment", typeof (String));
            updateBraratroCardSettingsCaller =
                new RemoteMethodCaller("braratroCard", "updateBraratroCardSettings");
            // Settings travel wrapped in ByValue, so the registered type must stay
            // ByValue<BraratroCardSettings>, not the bare settings type.
            updateBraratroCardSettingsCaller.AddArg("braratroCardSettings", typeof(ByValue<BraratroCardSettings>));
        }

        /// <summary>
        /// Wraps the comment in a one-element array and returns what CreateCall builds, without any
        /// other work here.
        /// </summary>
        public IServiceMethodCall<Object> FireBraratroCardObjectCreated (String comment)
        {
            return fireBraratroCardObjectCreatedCaller.CreateCall<Object>(
                new Object[] { comment } );
        }

        public IServiceMethodCall<Object> FireBraratroCardObjectDeleted (String comment)
        {
            return fireBraratroCardObjectDeletedCaller.CreateCall<Object>(
                new Object[] { comment } );
        }

        public IServiceMethodCall<Object> FireBraratroCardObjectModified (String comment)
        {
            return fireBraratroCardObjectModifiedCaller.CreateCall<Object>(
                new Object[] { comment } );
        }

        /// <summary>
        /// The settings arrive already wrapped in ByValue, the same type the constructor registered
        /// for this argument.
        /// </summary>
        public IServiceMethodCall<Object> UpdateBraratroCardSettings (ByValue<BraratroCardSettings> braratroCardSettings)
        {
            return updateBraratroCardSettingsCaller.CreateCall<Object>(
                new Object[] { braratroCardSettings } );
        }

        /// <summary>
        /// The public signature lists errorHandler before resultHandler, but CallAsync is given
        /// them the other way round. Keep that order when editing any callback form in this class.
        /// </summary>
        public void FireBraratroCardObjectCreated (String comment, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            fireBraratroCardObjectCreatedCaller.CallAsync( new Object[] { comment },
                resultHandler, errorHandler );
        }

        public void FireBraratroCardObjectDeleted (String comment, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            fireBraratroCardObjectDeletedCaller.CallAsync( new Object[] { comment },
                resultHandler, errorHandler );
        }

        public void FireBraratroCardObjectModified (String comment, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            fireBraratroCardObjectModifiedCaller.CallAsync( new Object[] { comment },
                resultHandler, errorHandler );
        }

        public void UpdateBraratroCardSettings (ByValue<BraratroCardSettings> braratroCardSettings, 
            AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateBraratroCardSettingsCaller.CallAsync( new Object[] { braratroCardSettings },
                resultHandler, errorHandler );
        }

        /// <summary>
        /// Task form. asyncState and requestTimeout go straight to Call, and requestTimeout is null
        /// when the caller omits it.
        /// </summary>
        public Task<Object> FireBraratroCardObjectCreated(String comment, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return fireBraratroCardObjectCreatedCaller.Call<Object>( new Object[] { comment }, asyncState, requestTimeout);
        }

        public Task<Object> FireBraratroCardObjectDeleted(String comment, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return fireBraratroCardObjectDeletedCaller.Call<Object>( new Object[] { comment }, asyncState, requestTimeout);
        }

        public Task<Object> FireBraratroCardObjectModified(String comment, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return fireBraratroCardObjectModifiedCaller.Call<Object>( new Object[] { comment }, asyncState, requestTimeout);
        }

        public Task<Object> UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateBraratroCardSettingsCaller.Call<Object>( new Object[] { braratroCardSettings }, asyncState, requestTimeout);
        }
    }
}
