/*
 * Moves between neighbouring items of a model that exposes navigation. Each event casts its model
 * to IModelWithNavigation<T>, asks it for the adjacent item and hands that item to the action
 * given in the constructor. Moving past either end throws InvalidOperationException instead of
 * doing nothing.
 */
using System;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    internal sealed class NavigationBetweenPrevNextItemsController<T> : Controller where T : class 
    {
        private readonly Action<T> navigationAction;

        public NavigationBetweenPrevNextItemsController(Action<T> navigationAction)
        {
            if (navigationAction == null) throw new ArgumentNullException("navigationAction");
            this.navigationAction = navigationAction;
            
            Events.SelectNextOrder += Events_SelectNextOrder;
            Events.SelectPreviousOrder += Events_SelectPreviousOrder;
        }

        private void Events_SelectPreviousOrder(object sender, ModelEventArgs<object> e)
        {
            // The cast throws InvalidCastException if the event carries a model of another type.
            var model = (IModelWithNavigation<T>) e.Model;
            if (!model.Navigation.HasPreviousItem) throw new InvalidOperationException("Has no previous item to move");
            navigationAction(model.Navigation.GetPreviousItem());
        }

        private void Events_SelectNextOrder(object sender, ModelEventArgs<object> e)
        {
            var model = (IModelWithNavigation<T>) e.Model;
            if (!model.Navigation.HasNextItem) throw new InvalidOperationException("Has no next item to move");
            navigationAction(model.Navigation.GetNextItem());
        }
    }
}
