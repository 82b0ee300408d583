/*
 * Runs a numeric input popup that can end in four ways: the OK event builds a result matching the
 * model's input type, a plugin barcode closes it with a barcode result, a swiped card closes it
 * with a card result, and the default-value event only resets the decimal field. Card swipes are
 * listened to only when the model enables the card slider.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Api;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Controllers
{
    public sealed class ExtendedNumericInputController : PopupController
    {
        private readonly IExtendedNumericInputModel model;

        public ExtendedNumericInputController(IExtendedNumericInputModel model, IPopup popup, IInputObservable inputEvents)
            : base(popup)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            if (inputEvents == null) throw new ArgumentNullException(nameof(inputEvents));
            this.model = model;
            if (model.EnableCardSlider)
            {
                // The subscription is registered with AddDisposable, so it is released together
                // with the controller.
                AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "general", 100));
            }
            Events.PluginBarcodeReceived += Events_PluginBarcodeReceived;
            Events.ExtendedNumericViewOk += Events_ExtendedNumericViewOk;
            Events.ExtendedNumericDefaultValueClicked += Events_SetDefaultValue;
        }

        private void Events_PluginBarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            // The barcode is always marked as handled, even when it is ignored because the model
            // has no barcode state.
            e.Result = true;
            if (model.BarcodeState != null)
            {
                ClosePopup(new BarcodeInputResult(e.Value.BarcodeString));
            }
        }


        private void Events_ExtendedNumericViewOk(object sender, RoutedEventArgs e)
        {
            ClosePopup(GetInputResult());
        }

        private IInputResult GetInputResult()
        {
            // The result type follows InputType; any type not listed here throws
            // ArgumentOutOfRangeException when OK is pressed.
            switch (model.InputType)
            {
                case InputTypes.String:
                    return new StringInputResult(model.NumericStringState.StringValue);
                case InputTypes.Barcode:
                    return new BarcodeInputResult(model.BarcodeState.StringValue);
                case InputTypes.Phone:
                    return new PhoneInputResult(model.PhoneNumber);
                case InputTypes.Decimal:
                    return new DecimalInputResult(model.DecimalStringState.DecimalValue);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnCardRolledEvent(object sender, CardRolledEventArgs e)
        {
            // The swipe is marked handled before the checks, so cards that are not general cards,
            // and swipes during barcode input, are swallowed rather than passed on.
            e.Handled = true;
            if (!(e.CardInfo is Brarovo.CashServer.Services.GeneralCard generalCard))
            {
                return;
            }
            if (model.InputType == InputTypes.Barcode)
            {
                return;
            }
            ClosePopup(new CardInputResult(generalCard));
        }

        private void Events_SetDefaultValue(object sender, RoutedEventArgs e)
        {
            // The null-conditional call makes this a no-op when the model has no decimal state.
            model.DecimalStringState?.SetValue(model.DecimalStringState.DefaultValue);
        }
    }
}
