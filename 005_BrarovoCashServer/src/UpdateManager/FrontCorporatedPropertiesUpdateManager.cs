/*
 * Keeps one shared updater that fetches the front's corporated hierarchy attributes from the
 * corporation service. It hands the returned server object to the local FrontCorporatedProperties.
 * The base update manager calls CreateMethodCall and passes the result to ProcessResult, and this
 * class also supplies it with an error message text.
 */
using Brarovo.CashServer.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.UpdateManager
{
    internal sealed class FrontCorporatedPropertiesUpdateManager : BaseDataUpdateManager<Brarovo.Data.FrontCorporatedProperties>
    {
        /// <summary>
        /// The private constructor makes this field the only instance.
        /// </summary>
        internal static readonly FrontCorporatedPropertiesUpdateManager Instance = new FrontCorporatedPropertiesUpdateManager();

        private FrontCorporatedPropertiesUpdateManager()
        { }
        
        protected override string ErrorMessage
        {
            get { return "Can't get front corporated properties from server"; }
        }

        protected override void ProcessResult(Brarovo.Data.FrontCorporatedProperties result)
        {
            // The server-side type is the input here and the local CashServer.Data type applies
            // it, so the two types with the same name must not be swapped.
            Data.FrontCorporatedProperties.UpdateFromServer(result);
        }

        protected override IServiceMethodCall<Brarovo.Data.FrontCorporatedProperties> CreateMethodCall()
        {
            return ServiceClientFactory.CorporationService.GetRMSCorporatedHierarchyAttributesForFront();
        }
    }
}
