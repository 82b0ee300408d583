/*
 * Authorizes a user for a popup that requests a set of permissions, either through a rolled card
 * or a PIN typed on the model's pinpad numpad. On success it stores an AuthCard in the model and
 * closes the popup. A rejected card sets the model's error text, while a non-matching PIN shows
 * nothing. Both paths go through CheckPermission and CheckUserType and report the outcome through
 * FirePermissionChecked; the PIN path reports only successes. Keyboard keys are mapped to numpad
 * commands while the model's keyboard input mode is on.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Personnel;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Common.Helpers;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Ui.CustomControls.Numpad;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class PermissionsController : PopupController, IKeyboardController
    {
        private readonly IPermissionsModel model;

        /// <summary>
        /// The card subscription is added to the disposables, so it ends with the controller. The
        /// PIN handler is detached in DisposeCore.
        /// </summary>
        public PermissionsController(IPermissionsModel model, IPopup popup, IInputObservable inputEvents)
            : base(popup)
        {
            if (inputEvents == null)
            {
                throw new ArgumentNullException(nameof(inputEvents));
            }

            AddDisposable(inputEvents.SubscribeToCardRolled(
                OnCardRolledEvent,
                OnErrorCardEvent,
                "auth",
                10));

            this.model = model;
            model.PinpadNumpadState.ValueChanged += PinpadNumpadState_ValueChanged;
        }

        /// <summary>
        /// Runs on every numpad change, so users are searched after each digit. The first user
        /// whose Pin equals the whole typed string and who passes both checks is accepted. For
        /// example, "12" already matches a user whose PIN is "12". An empty value or no match
        /// leaves the popup open with no error shown.
        /// </summary>
        private void PinpadNumpadState_ValueChanged(object sender, EventArgs eventArgs)
        {
            var pin = model.PinpadNumpadState.StringValue;
            if (string.IsNullOrEmpty(pin))
            {
                return;
            }

            // byCardRolling is false here, so a PIN user also needs DANGEROUS_OPS_BY_PIN.
            var user = Services.Users.SearchUserToAuthorize(
                u => u.Pin == pin && CheckPermission(u, false) && CheckUserType(u)).FirstOrDefault();
            if (user == null)
            {
                return;
            }

            model.AuthCard = new AuthCard(user);
            ClosePopup();
            Services.FrontEvents.FirePermissionChecked(model.AuthCard.User, model.GetDescriptionByPermissions(true), true);
        }

        protected override void DisposeCore()
        {
            base.DisposeCore();
            model.PinpadNumpadState.ValueChanged -= PinpadNumpadState_ValueChanged;
        }

        /// <summary>
        /// A null value or one that is not a UserAuthorizationFailReason is treated as
        /// CardNotFound; any other enum value throws.
        /// </summary>
        private void OnErrorCardEvent(object sender, EventArgs<object> e)
        {
            string message;
            switch (e.Value as UserAuthorizationFailReason? ?? UserAuthorizationFailReason.CardNotFound)
            {
                case UserAuthorizationFailReason.CardNotFound:
                    message = OrderScreenLocalResources.UnknownCard;
                    break;
                case UserAuthorizationFailReason.AmbiguousCardNumber:
                    message = OrderScreenLocalResources.AmbiguousCard;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(e), e.Value, "Unexpected card authorization fail reason.");
            }
            model.IsError = true;
            model.Error = message;
        }

        /// <summary>
        /// Cards that are not AuthCard are left unhandled for other subscribers. An AuthCard is
        /// marked handled even when the user is rejected, and the popup then stays open showing the
        /// error.
        /// </summary>
        private void OnCardRolledEvent(object sender, CardRolledEventArgs arg)
        {
            var authCard = arg.CardInfo as AuthCard;

            if (authCard == null)
            {
                return;
            }

            arg.Handled = true;

            var result = CheckPermission(authCard.User, true);
            var checkUserType = CheckUserType(authCard.User);

            if (result && checkUserType)
            {
                model.AuthCard = authCard;
                ClosePopup();
            }
            else
            {
                model.IsError = true;
                // If the user type fits, the failure came from the permissions; otherwise the type
                // itself is reported.
                model.Error = checkUserType ? OrderScreenLocalResources.InsufficientRights : OrderScreenLocalResources.WrongUserType;
            }
            Services.FrontEvents.FirePermissionChecked(authCard.User, model.GetDescriptionByPermissions(true), result && checkUserType);
        }

        /// <summary>
        /// UserType.NONE on the model accepts any user. Otherwise the user's type must share at
        /// least one flag bit with the required type.
        /// </summary>
        private bool CheckUserType(IUser user)
        {
            return model.UserType == UserType.NONE || (user.Type & model.UserType) != 0;
        }

        /// <summary>
        /// Check order: the PIN-specific permission, then the strict-schedule special cases, then
        /// the designated user, then the general permission test. Each earlier step can decide the
        /// result on its own.
        /// </summary>
        private bool CheckPermission(IUser user, bool byCardRolling)
        {
            if (!byCardRolling && !user.Allowed(Permission.DANGEROUS_OPS_BY_PIN))
            {
                return false;
            }
            // Under strict schedule checking, with exactly one requested permission and no
            // personal session for the user, two requests are judged on that single permission
            // alone. These are terminal shutdown, and opening a personal session by PIN when the
            // user is the active session user. Anything else falls through.
            if (Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck
                && model.Permissions.Length == 1
                && !Services.Users.HasPersonalSession(user))
            {
                if (model.Permissions[0] == Permission.CAN_SHUTDOWN_TERMINAL)
                {
                    return user.Allowed(Permission.CAN_SHUTDOWN_TERMINAL);
                }
                if (model.Permissions[0] == Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN &&
                    Services.CurrentUser.ActiveSession != null &&
                    Services.CurrentUser.ActiveSession.User == user)
                {
                    return user.Allowed(Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
                }
            }

            // Если попап открылся для конкретного сотрудника, то корректировка настроек прав доступа должна происходить только
            // для этого сотрудника.
            // Если же у настроек прав доступа поп открылся не для конкретного сотрудника, то корректировка прав доступа
            // должна осуществляться только при попытки авторизоваться под конкретным пользователем.
            if (model.AllowedUser != null)
            {
                if (model.AllowedUser == user)
                {
                    return true;
                }
                // With no permissions listed, only the designated user can pass.
                if (model.Permissions.Length == 0)
                {
                    return false;
                }
            }

            // model.CheckMode is passed to Allowed together with the whole permission list.
            return user.Allowed(model.CheckMode, model.Permissions);
        }

        #region IKeyboardController

        /// <summary>
        /// F12 without modifiers and Escape work whatever the input mode is. Delete and the digit
        /// keys, on the main row or the numeric pad, act only while keyboard input is on. All other
        /// keys are left unhandled.
        /// </summary>
        public void HandleKeyPress(KeyEventArgs e)
        {
            if (e.Key == Key.F12 && KeyboardHelper.Modifiers == KeyModifiers.None)
            {
                // переключаем клавиатурный ввод
                model.IsKeyboardInput = !model.IsKeyboardInput;
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Escape)
            {
                // отмена
                ClosePopup();
                e.Handled = true;
                return;
            }
            if (!model.IsKeyboardInput)
            {
                return;
            }
            switch (e.Key)
            {
                // Delete resets the numpad value. This raises ValueChanged, which ignores an empty
                // value.
                case Key.Delete:
                    // удалить
                    Numpad.ResetPressingCommand.Execute(null, null);
                    e.Handled = true;
                    break;
                case Key.NumPad0:
                case Key.D0:
                    Numpad.DigitPressingCommand.Execute(0, null);
                    e.Handled = true;
                    break;
                case Key.NumPad1:
                case Key.D1:
                    Numpad.DigitPressingCommand.Execute(1, null);
                    e.Handled = true;
                    break;
                case Key.NumPad2:
                case Key.D2:
                    Numpad.DigitPressingCommand.Execute(2, null);
                    e.Handled = true;
                    break;
                case Key.NumPad3:
                case Key.D3:
                    Numpad.DigitPressingCommand.Execute(3, null);
                    e.Handled = true;
                    break;
                case Key.NumPad4:
                case Key.D4:
                    Numpad.DigitPressingCommand.Execute(4, null);
                    e.Handled = true;
                    break;
                case Key.NumPad5:
                case Key.D5:
                    Numpad.DigitPressingCommand.Execute(5, null);
                    e.Handled = true;
                    break;
                case Key.NumPad6:
                case Key.D6:
                    Numpad.DigitPressingCommand.Execute(6, null);
                    e.Handled = true;
                    break;
                case Key.NumPad7:
                case Key.D7:
                    Numpad.DigitPressingCommand.Execute(7, null);
                    e.Handled = true;
                    break;
                case Key.NumPad8:
                case Key.D8:
                    Numpad.DigitPressingCommand.Execute(8, null);
                    e.Handled = true;
                    break;
                case Key.NumPad9:
                case Key.D9:
                    Numpad.DigitPressingCommand.Execute(9, null);
                    e.Handled = true;
                    break;
            }
        }

        #endregion
    }
}
