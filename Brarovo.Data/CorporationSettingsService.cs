/*
 * Wraps the single remote method saveCorporationSettings of the "corporationSettings" service
 * behind ICorporationSettingsService. The constructor builds one RemoteMethodCaller and registers
 * its one argument, and the three overloads pass a one-element array to CreateCall, to CallAsync
 * with callbacks, or to Call returning a Task.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.Framework.Remoting;
using Brarovo.Framework.Services;
using Brarovo.Framework.Services.MethodCall;

namespace Brarovo.Data
{
    internal class CorporationSettingsService : ICorporationSettingsService
    {
        private readonly RemoteMethodCaller saveCorporationSettingsCaller;

        internal CorporationSettingsService()
        {
            saveCorporationSettingsCaller = new RemoteMethodCaller("corporationSettings", "saveCorporationSettings");
            saveCorporationSettingsCaller.AddArg("settingsDto", typeof (CorporationSettingsRequest));
        }

        public IServiceMethodCall<object> SaveCorporationSettings(CorporationSettingsRequest settingsDto)
        {
            return saveCorporationSettingsCaller.CreateCall<object>(new object[]{settingsDto});
        }

        /// <summary>
        /// Takes errorHandler before resultHandler but passes them to CallAsync in the reverse
        /// order. Because the handler is a plain Action, no result value is delivered.
        /// </summary>
        public void SaveCorporationSettings(CorporationSettingsRequest settingsDto, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveCorporationSettingsCaller.CallAsync(new object[]{settingsDto}, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<object> SaveCorporationSettings(CorporationSettingsRequest settingsDto, object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveCorporationSettingsCaller.Call<object>(new object[]{settingsDto}, asyncState, requestTimeout);
        }
    }
}
