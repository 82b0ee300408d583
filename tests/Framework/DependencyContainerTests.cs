using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Unity;
using Xunit;

namespace Brarovo.Tests.Framework
{
    /// <summary>
    /// The process's container over the host's services: a service the host registers as null (the
    /// SqlCe-to-SQLite migrator, which the back end has not) resolves to null, not to Unity's failure.
    /// </summary>
    public class DependencyContainerTests
    {
        [Fact]
        public void AHostServiceRegisteredAsNullResolvesToNull()
        {
            var saved = RuntimeProxyContainer.Services;
            RuntimeProxyContainer.Services = new ServiceCollection().AddSingleton<ISqlCeToSQLiteMigrator>(_ => null).BuildServiceProvider();
            try
            {
                Assert.Null(new DependencyContainer(new UnityContainer()).Resolve<ISqlCeToSQLiteMigrator>());
            }
            finally
            {
                RuntimeProxyContainer.Services = saved;
            }
        }
    }
}
