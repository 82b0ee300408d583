/*
 * Points UnityHelper at the front's Unity configuration file and then binds six factory and
 * service interfaces in its factory container. Each implementation is named only by an
 * assembly-qualified type string. Call Initialize before resolving any of these interfaces from
 * that container, since this is where they are bound.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Sync;
using IxteMex.Common;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Util
{
    /// <summary>
    /// Служебный класс для регистрации сервисов из подключаемых модулей.
    /// </summary>
    public static class RuntimeUnityHelper
    {
        /// <summary>
        /// Указать фабрики.
        /// </summary>
        public static void Initialize()
        {
            // The configuration path is set before the factory container is fetched for the
            // registrations below.
            UnityHelper.SetConfigurationFile(FrontConfigFilePaths.Unity);
            // явно указываем классы фабрик
            UnityHelper
                .GetFactoryContainer()
                .RegisterRuntime<ILogFactory>("Brarovo.Framework.Common.LogFactoryInternal, Brarovo.Framework")
                .RegisterRuntime<IServiceFactory>("Brarovo.CashServer.Services.ServiceFactoryInternal, Brarovo.CashServer")
                .RegisterRuntime<IMainController>("IxteMex.Main.MainController, velvoBex.Net")
                .RegisterRuntime<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IModelFactory>("IxteMex.Model.ModelFactory, IxteMex.Model")
                .RegisterRuntime<IxteMex.Controllers.Interfaces.IControllerFactory>("IxteMex.Controllers.ControllerFactory, IxteMex.Controllers")
                .RegisterRuntime<IServiceLocator>("Brarovo.CashServer.Sync.ServiceLocator, Brarovo.CashServer");
        }
    }
}
