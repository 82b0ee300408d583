/*
 * Registers the view factory with dependency injection, so a single shared ViewFactory serves
 * every IViewFactory request.
 */
using Microsoft.Extensions.DependencyInjection;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterViewFactory(this IServiceCollection services)
        {
            // AddSingleton returns the same collection, which lets registration calls be chained.
            return services.AddSingleton<IViewFactory, ViewFactory>();
        }
    }
}
