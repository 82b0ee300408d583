/*
 * Declares the service contract for authorizing the current caller, recording a logout, and
 * reading the current auth and server fingerprint information, each in IServiceMethodCall,
 * callback and Task forms.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IAuthorizationService
    {
        /// <summary>
        /// Takes no arguments, so it works on the current call context, and returns a nullable
        /// Guid.
        /// </summary>
        IServiceMethodCall<Guid?> Authorize();
        void Authorize(AsyncErrorHandler errorHandler, Action<Guid?> resultHandler);
        Task<Guid?> Authorize(object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Records a logout event and returns no value.
        /// </summary>
        IServiceMethodCall<object> SaveLogoutEvent();
        void SaveLogoutEvent(AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> SaveLogoutEvent(object asyncState, TimeSpan? requestTimeout = null);

        IServiceMethodCall<AuthResultDto> GetCurrentAuthInfo();
        void GetCurrentAuthInfo(AsyncErrorHandler errorHandler, Action<AuthResultDto> resultHandler);
        Task<AuthResultDto> GetCurrentAuthInfo(object asyncState, TimeSpan? requestTimeout = null);

        IServiceMethodCall<ServerFingerPrintsInfo> GetCurrentFingerPrints();
        void GetCurrentFingerPrints(AsyncErrorHandler errorHandler, Action<ServerFingerPrintsInfo> resultHandler);
        Task<ServerFingerPrintsInfo> GetCurrentFingerPrints(object asyncState, TimeSpan? requestTimeout = null);
	}
}
