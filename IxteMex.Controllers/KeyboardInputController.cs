/*
 * Collects text input in a popup, which closes with one of three results. OK gives a
 * StringInputResult. A plugin barcode gives a BarcodeInputResult when EnableBarcode is set. A
 * rolled card gives a CardInputResult when the card slider is enabled and the card's Track3 is not
 * the barcode marker.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;


namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер для окна ввода текстовой информации.
    /// </summary>
    public sealed class KeyboardInputController : PopupController
    {
        /// <summary>
        /// Track3 value that marks a rolled card as a barcode, which OnCardRolledEvent leaves
        /// unhandled.
        /// </summary>
        private const string Barcode = "barcode";

        private readonly IKeyboardModel model;

        /// <summary>
        /// Контроллер для окна ввода текстовой информации.
        /// </summary>
        public KeyboardInputController(IKeyboardModel model, IPopup control, IInputObservable inputEvents) : base(control)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            if (inputEvents == null) throw new ArgumentNullException(nameof(inputEvents));

            this.model = model;

            if (model.EnableCardSlider)
                AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "general", 100));
            Common.Ui.MvcFramework.Events.PluginBarcodeReceived += Events_PluginBarcodeReceived;
            Common.Ui.MvcFramework.Events.KeyboardWindowViewOk += Events_KeyboardWindowViewOk;
        }

        private void Events_PluginBarcodeReceived(object? sender, EventArgsWithResult<IBarcode, bool> e)
        {
            // The barcode is marked as consumed even when EnableBarcode is false; the popup then
            // stays open and no other handler gets a true result from here.
            e.Result = true;
            if (model.EnableBarcode)
                ClosePopup(new BarcodeInputResult(e.Value.BarcodeString));
        }

        private void Events_KeyboardWindowViewOk(object? sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true;
            // Password text is returned untrimmed so leading and trailing spaces stay part of it;
            // other text is trimmed.
            ClosePopup(new StringInputResult(model.IsPassword ? model.Text : model.Text.Trim()));
        }

        private void OnCardRolledEvent(object? sender, CardRolledEventArgs e)
        {
            // The card info is cast directly to GeneralCard. A barcode-marked card returns before
            // Handled is set, leaving the event to other subscribers.
            var info = (GeneralCard)e.CardInfo;
            if (info.Track3 == Barcode) return;
            e.Handled = true;
            ClosePopup(new CardInputResult(info));
        }
    }
}
