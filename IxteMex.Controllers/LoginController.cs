using System;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.Common.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Ui.CustomControls.Numpad;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Login screen: a user signs in by PIN or card swipe through the login operations, which check
    /// the sign-in and open any page it requires; otherwise the start page opens. Sign-in is ignored
    /// while the model's login is suspended.
    /// </summary>
    internal sealed class LoginController : Controller, IKeyboardController
    {
        private readonly ILoginModel model;

        public LoginController(ILoginModel model, IInputObservable inputEvents)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            if (inputEvents == null)
            {
                throw new ArgumentNullException(nameof(inputEvents));
            }

            this.model = model;
            AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, OnErrorCardEvent, "auth", 100));
            model.PinpadNumpadState.ValueChanged += PinpadNumpadState_ValueChanged;
            Events.ShutdownFromLoginView += Events_ShutdownFromLoginView;
            Events.OpenTechSupportInfo += Events_OpenTechSupportInfo;
        }

        private void PinpadNumpadState_ValueChanged(object sender, EventArgs eventArgs)
        {
            var pin = model.PinpadNumpadState.StringValue;
            if (model.LoginDisabled || string.IsNullOrEmpty(pin))
            {
                return;
            }

            // A PIN that matches nobody yet leaves the digits, so typing goes on.
            if (Controllers.GetLoginOperations().TryLoginByPin(pin, SetText, SetText))
            {
                ViewManager.NavigateToStartPage();
            }
        }

        private void OnCardRolledEvent(object sender, CardRolledEventArgs arg)
        {
            var authCard = arg.CardInfo as AuthCard;
            if (authCard == null || model.LoginDisabled)
            {
                return;
            }

            arg.Handled = true;
            if (Controllers.GetLoginOperations().LoginByCard(authCard.User, SetText, SetText))
            {
                ViewManager.NavigateToStartPage();
            }
        }

        private void OnErrorCardEvent(object sender, EventArgs<object> e)
        {
            if (model.LoginDisabled)
            {
                return;
            }

            // As the permissions popup: a value that is not a fail reason counts as an unknown card.
            switch (e.Value as UserAuthorizationFailReason? ?? UserAuthorizationFailReason.CardNotFound)
            {
                case UserAuthorizationFailReason.CardNotFound:
                    SetText(OrderScreenLocalResources.UnknownCard, true);
                    break;
                case UserAuthorizationFailReason.AmbiguousCardNumber:
                    SetText(OrderScreenLocalResources.AmbiguousCard, true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(e), e.Value, "Unexpected card authorization fail reason.");
            }
        }

        /// <summary>
        /// Shows the login operations' message; reset clears the typed PIN.
        /// </summary>
        private void SetText(string text, bool reset)
        {
            model.ProgressText = text;
            if (reset)
            {
                model.PinpadNumpadState.SetValue(string.Empty);
            }
        }

        private void Events_ShutdownFromLoginView(object sender, RoutedEventArgs e)
        {
            Controllers.GetSystemOperations().TryShutdownTerminal();
        }

        private void Events_OpenTechSupportInfo(object sender, RoutedEventArgs e)
        {
            if (model.CanViewTechSupport)
            {
                ViewManager.ShowTechSupportPopup();
            }
        }

        protected override void DisposeCore()
        {
            base.DisposeCore();
            model.PinpadNumpadState.ValueChanged -= PinpadNumpadState_ValueChanged;
        }

        #region IKeyboardController

        public void HandleKeyPress(KeyEventArgs e)
        {
            // F12 switches keyboard input, as on the permissions popup; digits reach the numpad
            // only while it is on.
            if (e.Key == Key.F12 && KeyboardHelper.Modifiers == KeyModifiers.None)
            {
                model.IsKeyboardInput = !model.IsKeyboardInput;
                e.Handled = true;
                return;
            }
            if (!model.IsKeyboardInput)
            {
                return;
            }
            if (e.Key == Key.Delete)
            {
                Numpad.ResetPressingCommand.Execute(null, null);
                e.Handled = true;
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                Numpad.DigitPressingCommand.Execute(e.Key - Key.D0, null);
                e.Handled = true;
            }
            else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                Numpad.DigitPressingCommand.Execute(e.Key - Key.NumPad0, null);
                e.Handled = true;
            }
        }

        #endregion
    }
}
