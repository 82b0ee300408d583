using System.Collections.Generic;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Plugins;
using Brarovo.CashServer.Plugins.BindingValidation;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.UpdateManager
{
    /// <summary>
    /// Brings up, in one answer of the server, the repositories the front keeps apart from its
    /// entities: the corporated properties, allergen groups, currency rates, employee schedule and
    /// the plug-in validation keys and policy. Asked for at start and after each round of the
    /// server's updates, from the revision the entities version holds; the answer's revision is
    /// stored for the next request.
    /// </summary>
    internal sealed class CompositeRepositoriesUpdateManager : BaseDataUpdateManager<FrontCompositeUpdate>
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CompositeRepositoriesUpdateManager));

        private readonly object sync = new object();
        private readonly IRmsUpdateService rmsUpdateService;

        public CompositeRepositoriesUpdateManager(IRmsUpdateService rmsUpdateService)
        {
            this.rmsUpdateService = rmsUpdateService;
        }

        protected override string ErrorMessage => "Can't get composite repositories update from server.";

        private static EntitiesStorage Storage => ((EntitiesManager)Services.EntitiesManager).Storage;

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

        protected override IServiceMethodCall<FrontCompositeUpdate> CreateMethodCall()
        {
            // -1 stands for "no revision known yet": the server answers with a full update.
            var revision = Storage.GetEntitiesVersion()?.CompositeRepositoriesRevision ?? -1;
            return ServiceClientFactory.CompositeUpdateService.GetFrontCompositeUpdateCached(revision);
        }

        /// <summary>
        /// A part the answer leaves null keeps what the front holds; the validation keys and policy
        /// are taken as given, as the server clears them by sending none.
        /// </summary>
        protected override void ProcessResult(FrontCompositeUpdate result)
        {
            if (result.FrontCorporatedProperties != null)
                Data.FrontCorporatedProperties.UpdateFromServer(result.FrontCorporatedProperties);
            if (result.AllergenGroupsFront?.ProductIdToAllergenGroupIds != null)
                Services.AllergenGroup.Update(result.AllergenGroupsFront);
            if (result.CurrencyRates != null)
                Services.CurrencyRates.Update(result.CurrencyRates);
            if (result.EmployeeScheduleItems != null)
                Services.EmployeesSchedule.Update(result.EmployeeScheduleItems);

            UpdateValidationData(result.PluginValidationPublicKeys, result.PluginValidationPolicyLevel);

            Storage.UpdateEntitiesVersion(result.ToRevision);
        }

        /// <summary>
        /// Hands the keys and policy to the signature checker; when it takes a key, the keys it holds
        /// and the policy are kept in the local database, from which plug-ins are checked while the
        /// server can't be reached.
        /// </summary>
        private static void UpdateValidationData(ICollection<PluginValidationPublicKey> keys, string policyLevel)
        {
            var policy = PluginValidationPolicyParser.ParseLevel(policyLevel, out var policyError);
            if (policyError != null)
                Log.Warn($"Plugin validation: policy '{policyLevel}' from RMS is invalid: {policyError}");

            if (!SignatureChecker.UpdateBindingValidationData(keys, policy))
                return;

            var stored = Services.FrontEntities.TryGetSingleton<PluginValidationData>() ?? new PluginValidationData(System.Guid.NewGuid());
            stored.PublicKeyPem = SignatureChecker.SerializePublicKeys(SignatureChecker.GetValidKeysForCache());
            stored.PolicyLevel = policyLevel;
            stored.Save();
        }
    }
}
