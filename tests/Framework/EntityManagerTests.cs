using Brarovo.Framework.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Framework
{
    /// <summary>
    /// The entities provider is made once, through the factory set at start-up; later reads give
    /// the same provider.
    /// </summary>
    public class EntityManagerTests
    {
        [Fact]
        public void TheProviderIsMadeOnceThroughTheFactory()
        {
            var provider = Substitute.For<IEntitiesProvider>();
            var factory = Substitute.For<IEntitiesProviderFactory>();
            factory.Create().Returns(provider);

            EntityManager.EntitiesProviderFactory = factory;

            Assert.Same(provider, EntityManager.EntitiesProvider);
            Assert.Same(provider, EntityManager.EntitiesProvider);
            factory.Received(1).Create();
        }
    }
}
