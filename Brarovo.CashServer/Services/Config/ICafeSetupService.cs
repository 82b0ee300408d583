/*
 * Exposes the cafe setup instance, whether it is loaded, and the restaurant kitchen settings. It
 * is set up through IInitable.
 */
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Config
{
    public interface ICafeSetupService : IInitable
    {
        ICafeSetup Instance { get; }

        bool IsLoaded { get; }

        IRestaurantKitchenSettings GetRestaurantKitchenSettings();
    }
}
