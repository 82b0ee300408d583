using System.Linq;
using IxteMex.Controllers;
using IxteMex.Controllers.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class ControllerFactoryTests
    {
        // The front's services get one controller factory, shared by every resolution.
        [Fact]
        public void TheControllerFactoryIsRegisteredOnceForTheFront()
        {
            var services = new ServiceCollection().RegisterControllerFactory();

            var registration = services.Single(d => d.ServiceType == typeof(IControllerFactory));
            Assert.Equal("IxteMex.Controllers.ControllerFactory", registration.ImplementationType.FullName);
            Assert.Equal(ServiceLifetime.Singleton, registration.Lifetime);
        }
    }
}
