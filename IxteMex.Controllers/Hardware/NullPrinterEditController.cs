/*
 * Popup controller for editing a null printer. On a save click, it saves the model, reports the
 * device item through Events.OnHardwareEditSave and closes the popup. The base class also receives
 * the model and popup.
 */
using System.Windows;
using Brarovo.Data;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

namespace IxteMex.Controllers.Hardware
{
    internal sealed class NullPrinterEditController : HardwareEditControllerBase
    {
        private readonly INullPrinterEditModel model;

        public NullPrinterEditController(INullPrinterEditModel model, IPopup popup) : base(model, popup)
        {
            this.model = model;
            Events.PrinterEditSaveClick += EventsOnPrinterEditSaveClick;
        }

        void EventsOnPrinterEditSaveClick(object sender, RoutedEventArgs args)
        {
            model.Save();
            Events.OnHardwareEditSave(this, model.DeviceItem);
            ClosePopup();
        }
    }
}
