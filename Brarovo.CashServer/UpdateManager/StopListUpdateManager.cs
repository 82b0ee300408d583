using Brarovo.CashServer.Services;
using Brarovo.Data;

namespace Brarovo.CashServer.UpdateManager
{
    /// <summary>
    /// The main cash's stop list from the server: asked for at start and after each round of the
    /// server's updates, from the revision the main cash holds; the answer goes to the main cash's
    /// stop list service, which applies it and keeps its new revision.
    /// </summary>
    internal sealed class StopListUpdateManager : BaseDataUpdateManager<StopListUpdateDto>
    {
        private readonly object sync = new object();
        private readonly IRmsUpdateService rmsUpdateService;
        private readonly IStopListServiceMainCash stopListService;

        public StopListUpdateManager(IRmsUpdateService rmsUpdateService, IStopListServiceMainCash stopListService)
        {
            this.rmsUpdateService = rmsUpdateService;
            this.stopListService = stopListService;
        }

        protected override string ErrorMessage => "Can't get stop list update from server.";

        public void Init()
        {
            rmsUpdateService.UpdateFinished += OnUpdateFinished;
            OnUpdateFinished();
        }

        /// <summary>One request at a time, so that an answer is asked for from the revision the last one left.</summary>
        private void OnUpdateFinished()
        {
            lock (sync)
            {
                Update();
            }
        }

        protected override IServiceMethodCall<StopListUpdateDto> CreateMethodCall()
        {
            return ServiceClientFactory.StopListService.GetStopListUpdate(stopListService.StopListRevision);
        }

        protected override void ProcessResult(StopListUpdateDto result)
        {
            stopListService.Update(result);
        }
    }
}
