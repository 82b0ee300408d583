/*
 * Declares how a client fetches a stop list update, given the revision number it already knows, in
 * call-object, callback and Task forms.
 */
using System;

namespace Brarovo.Data
{
    public interface IStopListService
    {
        /// <summary>
        /// Gets stop list update
        /// </summary>
        IServiceMethodCall<StopListUpdateDto> GetStopListUpdate(int knownRevision);
        void GetStopListUpdate(int knownRevision, AsyncErrorHandler errorHandler, Action<StopListUpdateDto> resultHandler);
        System.Threading.Tasks.Task<StopListUpdateDto> GetStopListUpdate(int knownRevision, object asyncState, TimeSpan? requestTimeout = null);
    }
}
