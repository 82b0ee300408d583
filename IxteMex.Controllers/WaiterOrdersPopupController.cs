/*
 * Lets a waiter's orders popup step backward or forward through the waiter's slot groups. Two view
 * events each move the model's selected group by one position in the SlotGroups list.
 */
using System;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class WaiterOrdersPopupController : PopupController
    {
        /// <summary>
        /// Both handlers read and replace Waiter.SelectedGroup on this model, which is checked for
        /// null before the subscriptions below rely on it.
        /// </summary>
        private readonly IWaiterSelectedSlotGroupOrdersModel model;

        public WaiterOrdersPopupController(
            IWaiterSelectedSlotGroupOrdersModel model,
            IPopup control) : base(control)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.model = model;
            // Both handlers are attached once, in the constructor, for each controller instance.
            Events.GoToPreviousSlotGroupClick += Events_GoToPreviousSlotGroupClick;
            Events.GoToNextSlotGroupClick += Events_GoToNextSlotGroupClick;
        }

        private void Events_GoToPreviousSlotGroupClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The position comes from IndexOf on the current group and is shifted down by one; for
            // example, a selected group at index 2 makes the group at index 1 selected.
            var index = model.Waiter.SlotGroups.IndexOf(model.Waiter.SelectedGroup) - 1;
            model.Waiter.SelectedGroup = model.Waiter.SlotGroups[index];
        }

        private void Events_GoToNextSlotGroupClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // This mirrors the previous handler: a selected group at index 2 makes the group at
            // index 3 selected.
            var index = model.Waiter.SlotGroups.IndexOf(model.Waiter.SelectedGroup) + 1;
            model.Waiter.SelectedGroup = model.Waiter.SlotGroups[index];
        }
    }
}
