/*
 * Base class for controllers that gives static shortcuts to shared application services, plus a
 * per-instance logger. The view manager, controller factory and print manager are resolved from
 * the dependency injection container on every read. The model factory and service factory come
 * from their singleton instances. Message box, server availability, routine, current user and
 * waiter team are read through those objects on each access, so they reflect the current state
 * rather than a stored copy.
 */
using log4net;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using IWaiterTeam = Brarovo.CashServer.Services.Data.IWaiterTeam;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Controllers.Core
{
    public abstract class Controller : ControllerBase
    {
        public static IViewManager ViewManager
        {
            get { return DiHelper.Container.Resolve<IViewManager>(); }
        }

        public static IControllerFactory Controllers
        {
            get { return DiHelper.Container.Resolve<IControllerFactory>(); }
        }

        protected static IModelFactory ModelFactory
        {
            get { return IxteMex.Model.ModelFactoryBase.Instance; }
        }

        protected static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        public static IPrintManager PrintManager
        {
            get { return DiHelper.Container.Resolve<IPrintManager>() ; }
        }

        protected static IMessageBox MessageBox
        {
            // Goes through ViewManager, so each read also resolves the view manager from the
            // container.
            get { return ViewManager.MessageBox; }
        }

        protected static bool IsServerAvailable
        {
            get { return ModelFactory.EnvironmentInfo.IsServerAvailable; }
        }

        /// <summary>
        /// Режим работы программы
        /// </summary>
        protected static CashServerRoutine Routine
        {
            get { return Services.Config.Routine; }
        }

        protected static IUser CurrentUser
        {
            // Both user properties read through ActiveSession, so they follow whichever session is
            // active at the moment of the call.
            get { return ModelFactory.ActiveSession.CurrentUser; }
        }

        protected static IWaiterTeam CurrentUserWaiterTeam
        {
            get { return ModelFactory.ActiveSession.CurrentUserWaiterTeam; }
        }

        private ILog log;
        protected ILog Log
        {
            // Created on first use and then reused; GetType() returns the runtime type, so
            // subclasses log under their own name.
            get { return log ?? (log = LogFactory.Instance.GetLogger(GetType())); }
        }
    }
}
