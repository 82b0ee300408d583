/*
 * Client stub for the single remote operation saveCorporationSettings of
 * "CorporationSettingsService", backed by one RemoteMethodCaller with one registered argument,
 * settingsDto. It offers the same three call shapes as the other services: CreateCall, CallAsync
 * with callbacks, and a Task-based Call.
 */
namespace Brarovo.Data.V3
{
    using System;

    internal class CorporationSettingsService : ICorporationSettingsService
    {
        private readonly RemoteMethodCaller saveCorporationSettingsCaller;

        internal CorporationSettingsService()
        {
            this.saveCorporationSettingsCaller = new RemoteMethodCaller("CorporationSettingsService", "saveCorporationSettings");
            this.saveCorporationSettingsCaller.AddArg("settingsDto", typeof(CorporationSettingsRequest));
        }

        public IServiceMethodCall<object> SaveCorporationSettings(CorporationSettingsRequest settingsDto)
        {
            return this.saveCorporationSettingsCaller.CreateCall<object>(settingsDto);
        }

        public void SaveCorporationSettings(CorporationSettingsRequest settingsDto, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // resultHandler is passed to CallAsync before errorHandler, the reverse of this
            // method's own parameter order.
            this.saveCorporationSettingsCaller.CallAsync(new object[] {settingsDto}, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<object> SaveCorporationSettings(CorporationSettingsRequest settingsDto, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.saveCorporationSettingsCaller.Call<object>(new object[] {settingsDto}, asyncState, requestTimeout);
        }
    }
}
