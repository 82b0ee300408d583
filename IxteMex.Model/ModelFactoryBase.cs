/*
 * Exposes an IModelFactory through Instance by reading a LazyObject, which resolves the factory
 * from the DiHelper container when its value is requested.
 */
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    public static class ModelFactoryBase
    {
        public static IModelFactory Instance => cachedInstance.Value;

        private static readonly LazyObject<IModelFactory> cachedInstance =
            new LazyObject<IModelFactory>(() => DiHelper.Container.Resolve<IModelFactory>());
    }
}
