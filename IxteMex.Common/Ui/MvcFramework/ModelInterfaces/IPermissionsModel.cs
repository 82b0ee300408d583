/*
 * Model for a permission prompt: the permissions required, the check mode, the user type and
 * allowed user, card or keyboard input through a PIN numpad, and error text and flags.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPermissionsModel : IDisposable
    {
        Permission[] Permissions { get; }

        PermissionsCheckMode CheckMode { get; }

        UserType UserType { get; }

        IUser AllowedUser { get; }

        bool AllowHandCardRoll { get; }

        /// <summary>
        /// Error state is settable, so the prompt can show and clear a failure.
        /// </summary>
        bool IsError { get; set; }

        string Error { get; set; }

        AuthCard AuthCard { get; set; }

        bool IsKeyboardInput { get; set; }

        string DescriptionString { get; }

        string ActionString { get; }

        string Title { get; }

        string CancelButtonText { get; }

        IDigitStringValueInputModel PinpadNumpadState { get; }

        /// <summary>
        /// When forEventLog is omitted it defaults to true.
        /// </summary>
        string GetDescriptionByPermissions(bool forEventLog = true);
    }
}
