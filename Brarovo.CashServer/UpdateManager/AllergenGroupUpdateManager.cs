/*
 * Keeps one shared updater that asks the products service for every product with its allergen
 * groups in the configured department. It passes the result to the AllergenGroup service.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.UpdateManager
{
    internal sealed class AllergenGroupUpdateManager : BaseDataUpdateManager<AllergenGroupsFrontDto>
    {
        internal static readonly AllergenGroupUpdateManager Instance = new AllergenGroupUpdateManager();

        private AllergenGroupUpdateManager()
        {
        }

        protected override string ErrorMessage => "Can't get allergen groups with products from server.";

        protected override void ProcessResult(AllergenGroupsFrontDto result)
        {
            // A null result throws.
            if (result == null)
                throw new ArgumentNullException("result");

            // A null product map returns early, so the service's existing data stays as it was.
            if (result.ProductIdToAllergenGroupIds == null)
                return;

            Services.AllergenGroup.Update(result);
        }

        protected override IServiceMethodCall<AllergenGroupsFrontDto> CreateMethodCall()
            => ServiceClientFactory.ProductsAssemblyInfoService.GetAllProductsWithAllergenGroups(new Department { Id = Services.Config.CorporatedProps.DepartmentId });
    }
}
