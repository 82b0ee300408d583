using Brarovo.CashServer.Services;
using Brarovo.Data;

namespace Brarovo.CashServer.UpdateManager
{
    /// <summary>
    /// Brings the price list up from the server's price list updates: once at start and after each
    /// finished entities update, from the revision and target day the price list holds.
    /// </summary>
    internal sealed class PriceListUpdater : BaseDataUpdateManager<PriceListUpdateDto>
    {
        private readonly object sync = new object();
        private readonly IRmsUpdateService rmsUpdateService;
        private readonly IPriceListService priceListService;

        public PriceListUpdater(IRmsUpdateService rmsUpdateService, IPriceListService priceListService)
        {
            this.rmsUpdateService = rmsUpdateService;
            this.priceListService = priceListService;
        }

        protected override string ErrorMessage => "Can't get price list update from server.";

        public void Init()
        {
            rmsUpdateService.UpdateFinished += OnUpdateFinished;
            OnUpdateFinished();
        }

        private void OnUpdateFinished()
        {
            lock (sync)
            {
                Update();
            }
        }

        protected override IServiceMethodCall<PriceListUpdateDto> CreateMethodCall()
        {
            // No target day and no narrowing sets: the server answers with the whole price list
            // state it holds. Next prices are not asked for, as the price list applies none (a full
            // update holding them is refused).
            var (revision, targetDay) = priceListService.RevisionToTargetDay;
            return ServiceClientFactory.PriceListUpdateService.GetPriceListUpdate(revision, targetDay, null, false, null, null, null);
        }

        protected override void ProcessResult(PriceListUpdateDto result)
        {
            priceListService.Update(result);
        }
    }
}
