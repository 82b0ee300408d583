/*
 * Edits a scales device that has only a terminal setting and a save action. Both actions arrive as
 * shared UI events hooked in the constructor. The terminal handler asks the user to pick from the
 * terminals the hardware service returns and stores the pick in the model, while the save handler
 * saves, announces the device item and closes the popup.
 */
using System.Collections.Generic;
using IxteMex.Common.Ui.Infrastructure;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.Models.Hardware;
using IxteMex.Common.Ui.MvcFramework.Views.Hardware;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.Data;

namespace IxteMex.Controllers.Hardware
{
    internal sealed class NullScalesEditController : HardwareEditControllerBase
    {
        private readonly INullScalesEditModel model;

        public NullScalesEditController(INullScalesEditModel model, IPopup popup)
            : base(model, popup)
        {
            this.model = model;

            Events.ScalesEditSaveClick += this.EventsOnScalesEditSaveClick;
            Events.ScalesEditTerminal += this.EventsOnScalesEditTerminal;
        }

        private void EventsOnScalesEditSaveClick(object sender, System.Windows.RoutedEventArgs args)
        {
            this.model.Save();
            // Raised only after Save, so handlers see the saved item.
            Events.OnHardwareEditSave(this, this.model.DeviceItem);
            this.ClosePopup();
        }

        private void EventsOnScalesEditTerminal(object sender, System.Windows.RoutedEventArgs args)
        {
            IList<Terminal> terminals = Controller.Services.Hardware.GetTerminals();
            var result = Controller.ViewManager.ShowScalesTerminalSelectPopup(terminals, this.model.Terminal);
            // A popup returning no value leaves the model's current terminal unchanged.
            if (result.HasValue)
            {
                this.model.Terminal = result.Value;
            }
        }
    }
}
