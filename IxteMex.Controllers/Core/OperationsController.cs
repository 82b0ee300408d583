/*
 * Gives operation classes static access to the view manager, controller factory, model and service
 * factories, print manager, message box, working mode and current session user. Each value is
 * fetched again on every read, from the DI container or a singleton, and the class holds none of
 * them. Only the logger is kept per instance.
 */
using log4net;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IWaiterTeam = Brarovo.CashServer.Services.Data.IWaiterTeam;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Controllers.Core
{
    /// <summary>
    /// Same accessors as Controller for operation classes that are not controllers.
    /// </summary>
    public abstract class OperationsController
    {
        protected static IViewManager ViewManager
        {
            get { return DiHelper.Container.Resolve<IViewManager>(); }
        }

        protected static IControllerFactory Controllers
        {
            get { return DiHelper.Container.Resolve<IControllerFactory>(); }
        }

        protected static IModelFactory ModelFactory
        {
            // Unlike the view manager, the model factory is read from a static singleton, not
            // resolved from the container.
            get { return IxteMex.Model.ModelFactoryBase.Instance; }
        }

        protected static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        protected static IPrintManager PrintManager
        {
            get { return DiHelper.Container.Resolve<IPrintManager>(); }
        }

        protected static IMessageBox MessageBox
        {
            // Each read first resolves the view manager from the container, then takes its message
            // box.
            get { return ViewManager.MessageBox; }
        }

        /// <summary>
        /// Availability here means the connection status is Connected.
        /// </summary>
        protected static bool IsServerAvailable
        {
            get { return Services.RmsConnection.ConnectionStatus == ConnectionStatus.Connected; }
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
            // ActiveSession is read on every call, so the user returned is the one in the session
            // at that moment.
            get { return ModelFactory.ActiveSession.CurrentUser; }
        }

        protected static IWaiterTeam CurrentUserWaiterTeam
        {
            get { return ModelFactory.ActiveSession.CurrentUserWaiterTeam; }
        }

        private ILog log;
        protected ILog Log
        {
            // The logger is created on first use for the runtime type, so subclasses log under
            // their own name, and later reads reuse it.
            get { return log ?? (log = LogFactory.Instance.GetLogger(GetType())); }
        }
    }
}
