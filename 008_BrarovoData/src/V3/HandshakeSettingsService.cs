/*
 * Exposes one remote method, getHandshakeSettings on HandshakeSettingsService, through three
 * overloads that share a single RemoteMethodCaller. One returns a call object from CreateCall, one
 * hands the result to callbacks through CallAsync, and one returns a Task from Call. The remote
 * method takes no arguments, so the constructor registers none and every overload sends an empty
 * array.
 */
using System;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.Data.V3
{
    internal class HandshakeSettingsService : IHandshakeSettingsService
    {
        private readonly RemoteMethodCaller getHandshakeSettingsCaller;

        internal HandshakeSettingsService()
        {
            getHandshakeSettingsCaller = new RemoteMethodCaller("HandshakeSettingsService", "getHandshakeSettings");
        }

        public IServiceMethodCall<HandshakeSettings> GetHandshakeSettings()
        {
            return getHandshakeSettingsCaller.CreateCall<HandshakeSettings>(new object[] { });
        }

        public void GetHandshakeSettings(AsyncErrorHandler errorHandler, Action<HandshakeSettings> resultHandler)
        {
            getHandshakeSettingsCaller.CallAsync(new object[] { }, resultHandler, errorHandler, null);
        }

        public System.Threading.Tasks.Task<HandshakeSettings> GetHandshakeSettings(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return getHandshakeSettingsCaller.Call<HandshakeSettings>(new object[] { }, asyncState, requestTimeout);
        }
    }
}
