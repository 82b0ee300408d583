using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Unity;
using Xunit;

namespace Brarovo.Tests.Framework
{
    /// <summary>
    /// The process's container over the host's services: a service the host registers as null (the
    /// SqlCe-to-SQLite migrator, which the back end has not) resolves to null, not to Unity's failure; a
    /// host's singleton disposed with the host still resolves the services it used (the models clear
    /// their collections on the main thread's dispatcher).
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

        private sealed class Disposing : System.IDisposable
        {
            public object Resolved;

            public void Dispose() => Resolved = Container.Resolve<ISqlCeToSQLiteMigrator>();
        }

        private static DependencyContainer Container;

        [Fact]
        public void AHostSingletonDisposedWithTheHostStillResolvesWhatItUsed()
        {
            var saved = RuntimeProxyContainer.Services;
            var migrator = NSubstitute.Substitute.For<ISqlCeToSQLiteMigrator>();
            var services = new ServiceCollection().AddSingleton(migrator).AddSingleton<Disposing>().BuildServiceProvider();
            RuntimeProxyContainer.Services = services;
            try
            {
                Container = new DependencyContainer(new UnityContainer());
                Container.Resolve<ISqlCeToSQLiteMigrator>();
                var disposing = services.GetRequiredService<Disposing>();

                services.Dispose();

                Assert.Same(migrator, disposing.Resolved);
            }
            finally
            {
                RuntimeProxyContainer.Services = saved;
            }
        }
    }
}
