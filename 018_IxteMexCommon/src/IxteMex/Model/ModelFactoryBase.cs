/*
 * Exposes the model factory as the static Instance, read from a LazyObject whose delegate resolves
 * IModelFactory from the Unity container returned by UnityHelper.GetFactoryContainer.
 */
using Unity;

namespace IxteMex.Model
{
    public static class ModelFactoryBase
    {
        public static Common.MVCFramework.ModelInterfaces.IModelFactory Instance => cachedInstance.Value;

        private static readonly Framework.Common.LazyObject<Common.MVCFramework.ModelInterfaces.IModelFactory> cachedInstance =
            new Framework.Common.LazyObject<Common.MVCFramework.ModelInterfaces.IModelFactory>(
                () => Framework.Common.UnityHelper.GetFactoryContainer().Resolve<Common.MVCFramework.ModelInterfaces.IModelFactory>());
    }
}
