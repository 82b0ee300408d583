/*
 * Rolls a model back to its initial state when the return-products cancel-changes event fires, by
 * calling the injected state keeper. Disposal first detaches that handler, then disposes the
 * keeper and clears the field, so no later event reaches a disposed keeper; base cleanup runs
 * last.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    internal class StateKeeperController<TModel> : Controller where TModel : class, IDisposable
    {
        private IModelStateKeeper<TModel> modelStateKeeper;

        public StateKeeperController(IModelStateKeeper<TModel> modelStateKeeper)
        {
            this.modelStateKeeper = modelStateKeeper;

            Events.ReturnProductsCancelChanges += EventsOnReturnProductsCancelChanges;
        }

        private void EventsOnReturnProductsCancelChanges(object sender, System.Windows.RoutedEventArgs e)
        {
            modelStateKeeper.ResetToInitialState();
        }

        protected override void DisposeCore()
        {
            Events.ReturnProductsCancelChanges -= EventsOnReturnProductsCancelChanges;

            // The null-conditional call covers a keeper passed as null, since the constructor does
            // no null check, and a field that is already cleared.
            modelStateKeeper?.Dispose();
            modelStateKeeper = null;

            base.DisposeCore();
        }
    }
}
