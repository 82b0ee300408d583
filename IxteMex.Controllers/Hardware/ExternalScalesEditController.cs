/*
 * Handles the save action of an external-scales edit popup: when the save event fires, the model
 * is saved, the saved device item is announced through the shared hardware-edit-save event, and
 * the popup is closed.
 */
using IxteMex.Common.Ui.Infrastructure;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.Models.Hardware;
using IxteMex.Common.Ui.MvcFramework.Views.Hardware;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.Data;

namespace IxteMex.Controllers.Hardware
{
    internal sealed class ExternalScalesEditController : ExternalHardwareControllerBase
    {
        private readonly IExternalScalesEditModel model;

        public ExternalScalesEditController(IExternalScalesEditModel model, IPopup popup)
            : base(model, popup)
        {
            this.model = model;

            Events.ExternalScalesEditSaveClick += EventsOnExternalScalesEditSaveClick;
        }

        private void EventsOnExternalScalesEditSaveClick(object sender, System.Windows.RoutedEventArgs args)
        {
            // Save runs before the notification, so listeners receive the device item after the
            // model has written it.
            this.model.Save();
            Events.OnHardwareEditSave(this, this.model.DeviceItem);
            this.ClosePopup();
        }
    }
}
