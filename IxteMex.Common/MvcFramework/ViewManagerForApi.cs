/*
 * Exposes an IViewManagerForApi resolved from the DI container, with the resolve deferred through
 * a static LazyObject until Instance is read.
 */
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Common.MvcFramework
{
    public static class ViewManagerForApi
    {
        public static IViewManagerForApi Instance
        {
            get { return cachedInstance.Value; }
        }

        private static readonly LazyObject<IViewManagerForApi> cachedInstance
            = new LazyObject<IViewManagerForApi>(() => DiHelper.Container.Resolve<IViewManagerForApi>());
    }
}
