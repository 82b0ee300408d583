using System;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// The restaurant's setup (the ICafeSetup server entity), followed through its changes.
    /// </summary>
    internal sealed class CafeSetupService : ICafeSetupService, IDisposable
    {
        private volatile ICafeSetup instance;
        private IDisposable subscription;

        public void Init()
        {
            var serverEntities = ServiceFactory.Instance.ServerEntities;
            subscription = serverEntities.GetObserverableFor<ICafeSetup>()
                .Select(e => e.Entity)
                .Subscribe(cafeSetup => instance = cafeSetup);
            instance = instance ?? serverEntities.TryGetSingleton<ICafeSetup>();
        }

        public void Dispose()
        {
            subscription?.Dispose();
            subscription = null;
        }

        public ICafeSetup Instance => instance;

        public bool IsLoaded => instance != null;

        public IRestaurantKitchenSettings GetRestaurantKitchenSettings()
        {
            return Instance.RestaurantKitchenSettings;
        }
    }
}
