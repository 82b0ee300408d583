/*
 * Static access point to the API model factory, which is resolved from the DI container.
 */
using IxteMex.Common.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Common.MvcFramework
{
    /// <summary>
    /// Фабрика моделей с интерфейсом только для API.
    /// </summary>
    public static class ModelFactoryForApi
    {
        #region Fields

        /// <summary>
        /// Resolution runs inside the LazyObject factory on the first read of Instance, so the
        /// container must be configured by then.
        /// </summary>
        private static readonly LazyObject<IModelFactoryForApi>
            cachedInstance = new LazyObject<IModelFactoryForApi>(
                () => DiHelper.Container.Resolve<IModelFactoryForApi>());

        public static IModelFactoryForApi Instance => cachedInstance.Value;
        #endregion
    }
}
