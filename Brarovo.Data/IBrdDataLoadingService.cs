/*
 * Declares one service call that takes a BrdDataLoadingRequest and returns a
 * BrdDataLoadingResponse, in IServiceMethodCall, callback and Task forms.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IBrdDataLoadingService
    {
        IServiceMethodCall<BrdDataLoadingResponse> GetAllBrdData(BrdDataLoadingRequest request);
        void GetAllBrdData(BrdDataLoadingRequest request, AsyncErrorHandler errorHandler, Action<BrdDataLoadingResponse> resultHandler);
        Task<BrdDataLoadingResponse> GetAllBrdData(BrdDataLoadingRequest request, object asyncState, TimeSpan? requestTimeout = null);
    }
}
