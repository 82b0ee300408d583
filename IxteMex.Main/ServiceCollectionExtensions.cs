using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Services;
using Brarovo.Common.Ui.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using IxteMex.Common;
using IxteMex.Controllers;
using IxteMex.Model;
using IxteMex.Views;

namespace IxteMex.Main
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the front's models, model factory and controller factory, the operator dialogs
        /// the cash server asks through the front's message box, the front's image helper and its IPC
        /// remoting (the plug-ins' channels); the view factory only when
        /// registerUiFactory is set (the console and the service run with no views of their own).
        /// </summary>
        public static IServiceCollection RegisterMainUi(this IServiceCollection services, bool registerUiFactory)
        {
            services.RegisterModels().RegisterModelFactory().RegisterControllerFactory();
            services.AddSingleton<IUserInteractionService, UserInteractionService>();
            services.AddSingleton<ImageHelper>();
            services.AddSingleton<IImageHelper>(provider => provider.GetRequiredService<ImageHelper>());
            services.AddSingleton<IImageResizer>(provider => provider.GetRequiredService<ImageHelper>());
            services.AddSingleton<IRemotingHelper, IpcRemotingHelper>();
            if (registerUiFactory)
                services.RegisterViewFactory();
            return services;
        }
    }
}
