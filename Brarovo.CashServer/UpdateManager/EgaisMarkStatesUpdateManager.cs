using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Data;

namespace Brarovo.CashServer.UpdateManager
{
    /// <summary>
    /// The EGAIS mark states of the organizations (FSRAR ids) in the department's EGAIS settings,
    /// asked for at start and after each round of the server's updates, from the marks revision the
    /// cash server holds. Without EGAIS settings, and for an answer with no mark states, nothing is
    /// asked or changed.
    /// </summary>
    internal sealed class EgaisMarkStatesUpdateManager : BaseDataUpdateManager<EgaisMarkStateUpdate>
    {
        private readonly object sync = new object();
        private readonly IRmsUpdateService rmsUpdateService;
        private readonly IEgaisProductsService egaisProductsService;

        public EgaisMarkStatesUpdateManager(IRmsUpdateService rmsUpdateService, IEgaisProductsService egaisProductsService)
        {
            this.rmsUpdateService = rmsUpdateService;
            this.egaisProductsService = egaisProductsService;
        }

        protected override string ErrorMessage => "Can't get EGAIS mark states update from server.";

        public void Init()
        {
            rmsUpdateService.UpdateFinished += OnUpdateFinished;
            OnUpdateFinished();
        }

        private void OnUpdateFinished()
        {
            lock (sync)
            {
                if (Services.Config.RestarauntDepartment.EgaisSettings != null)
                    Update();
            }
        }

        protected override IServiceMethodCall<EgaisMarkStateUpdate> CreateMethodCall()
        {
            var fsRarIds = Services.Config.RestarauntDepartment.EgaisSettings.Settings.Select(s => s.FsRarId).Distinct().ToList();
            return ServiceClientFactory.EgaisUnsealService.GetEgaisMarkStateUpdate(egaisProductsService.EgaisMarksInfoRevision, fsRarIds);
        }

        protected override void ProcessResult(EgaisMarkStateUpdate result)
        {
            if (result.MarkStates.Count > 0)
                egaisProductsService.InsertOrUpdateEgaisMarksInfo(result.MarkStates, result.RevisionTo);
        }
    }
}
