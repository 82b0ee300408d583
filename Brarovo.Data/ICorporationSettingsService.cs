/*
 * Declares one operation that saves corporation settings sent as a CorporationSettingsRequest, in
 * IServiceMethodCall, callback and Task forms, all with an Object result.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface ICorporationSettingsService
    {
        IServiceMethodCall<Object> SaveCorporationSettings( CorporationSettingsRequest settingsDto );
        void SaveCorporationSettings( CorporationSettingsRequest settingsDto, AsyncErrorHandler errorHandler, Action resultHandler );
        Task<Object> SaveCorporationSettings( CorporationSettingsRequest settingsDto, object asyncState, TimeSpan? requestTimeout = null );
    }
}
