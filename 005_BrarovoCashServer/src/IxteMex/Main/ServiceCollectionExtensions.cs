using Microsoft.Extensions.DependencyInjection;
using IxteMex.Controllers;
using IxteMex.Model;
using IxteMex.Views;

namespace IxteMex.Main
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the front's models, model factory and controller factory; the view factory only
        /// when registerUiFactory is set (the console and the service run with no views of their own).
        /// </summary>
        public static IServiceCollection RegisterMainUi(this IServiceCollection services, bool registerUiFactory)
        {
            services.RegisterModels().RegisterModelFactory().RegisterControllerFactory();
            if (registerUiFactory)
                services.RegisterViewFactory();
            return services;
        }
    }
}
