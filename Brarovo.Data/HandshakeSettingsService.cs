/*
 * Wraps the parameterless remote getHandshakeSettings method behind one RemoteMethodCaller,
 * offered as a deferred call object, a callback-based call and a Task-returning call.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    internal class HandshakeSettingsService : IHandshakeSettingsService
    {
        private readonly RemoteMethodCaller getHandshakeSettingsCaller;
        
        internal HandshakeSettingsService()
        {
            // No AddArg calls follow, so every overload sends an empty argument array.
            getHandshakeSettingsCaller = new RemoteMethodCaller("HandshakeSettingsService", "getHandshakeSettings");
        }
        
        public IServiceMethodCall<HandshakeSettings> GetHandshakeSettings()
        {
            return getHandshakeSettingsCaller.CreateCall<HandshakeSettings>();
        }


        public void GetHandshakeSettings(AsyncErrorHandler errorHandler, Action<HandshakeSettings> resultHandler)
        {
            getHandshakeSettingsCaller.CallAsync<HandshakeSettings>(new object[0], resultHandler, errorHandler);
        }


        /// <summary>
        /// asyncState and requestTimeout go straight to Call; omitting the timeout passes null.
        /// </summary>
        public System.Threading.Tasks.Task<HandshakeSettings> GetHandshakeSettings(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return getHandshakeSettingsCaller.Call<HandshakeSettings>(new object[0], asyncState, requestTimeout);
        }
    }
}
