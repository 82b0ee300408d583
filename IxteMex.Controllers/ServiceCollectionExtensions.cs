/*
 * Registers ControllerFactory as the singleton IControllerFactory, so all resolves share one
 * instance, and returns the collection for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterControllerFactory(this IServiceCollection services)
        {
            return services.AddSingleton<IControllerFactory, ControllerFactory>();
        }
    }
}
