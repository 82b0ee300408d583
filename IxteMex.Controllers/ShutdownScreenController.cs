/*
 * Shutdown screen controller that takes the shutdown screen model, rejects a null one with
 * ArgumentNullException naming the parameter, keeps it in a read-only field, and subscribes to no
 * events.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    internal sealed class ShutdownScreenController : Controller
    {
        private readonly IShutdownScreenModel shutdownScreenModel;

        public ShutdownScreenController(IShutdownScreenModel shutdownScreenModel)
        {
            if (shutdownScreenModel == null)
                throw new ArgumentNullException("shutdownScreenModel");

            this.shutdownScreenModel = shutdownScreenModel;
        }
    }
}
