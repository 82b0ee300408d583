using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.Data;

namespace Brarovo.CashServer.UpdateManager
{
    /// <summary>
    /// The EGAIS products (their alcohol codes and the codes of each product) from the server: asked
    /// for at start and after each round of the server's updates, from the revision and date the
    /// cash server holds. An answer with neither products nor codes changes nothing, its revision
    /// included (the products service stores the revision with the data only).
    /// </summary>
    internal sealed class EgaisProductEntitiesUpdateManager : BaseDataUpdateManager<EgaisEntitiesUpdate>
    {
        private readonly object sync = new object();
        private readonly IRmsUpdateService rmsUpdateService;
        private readonly IEgaisProductsService egaisProductsService;

        public EgaisProductEntitiesUpdateManager(IRmsUpdateService rmsUpdateService, IEgaisProductsService egaisProductsService)
        {
            this.rmsUpdateService = rmsUpdateService;
            this.egaisProductsService = egaisProductsService;
        }

        protected override string ErrorMessage => "Can't get EGAIS products update from server.";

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

        protected override IServiceMethodCall<EgaisEntitiesUpdate> CreateMethodCall()
        {
            return ServiceClientFactory.EgaisEntitiesService.GetEgaisEntitiesUpdate(
                egaisProductsService.EgaisProductsInfoRevision, egaisProductsService.EgaisProductsInfoDateTo);
        }

        protected override void ProcessResult(EgaisEntitiesUpdate result)
        {
            var products = result.Products ?? new List<EgaisProductEntity>();
            var alcCodeByProduct = result.AlcCodeByProduct ?? new Dictionary<System.Guid, HashSet<string>>();
            if (products.Count == 0 && alcCodeByProduct.Count == 0)
                return;
            egaisProductsService.InsertOrUpdateEgaisProductsInfo(products, alcCodeByProduct, result.RevisionTo, result.DateTo);
        }
    }
}
