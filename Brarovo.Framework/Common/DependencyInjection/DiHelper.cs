using System;

namespace Brarovo.Framework.Common.DependencyInjection
{
    /// <summary>The process's container, over the factory container and the host's services.</summary>
    public static class DiHelper
    {
        private static readonly Lazy<DependencyContainer> LazyContainer =
            new Lazy<DependencyContainer>(() => new DependencyContainer(UnityHelper.GetFactoryContainer()));

        public static DependencyContainer Container => LazyContainer.Value;
    }
}
