using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.MessageBox;

namespace IxteMex.Common.MvcFramework
{
    /// <summary>
    /// The message boxes the plug-in API may show. A null button text keeps the dialog's own label.
    /// </summary>
    public interface IMessageBoxBase
    {
        void ShowOk(string message, string title, string okBtn = null);

        void ShowError(string message, string closeBtn = null);

        bool ShowYesNo(string message, string title, string yesBtn = null, string noBtn = null);

        /// <summary>
        /// buttons selects which buttons appear; the button texts relabel only those.
        /// </summary>
        DialogResult Show(string message, string title, MessageBoxButtons buttons, string okBtn = null, string cancelBtn = null,
            string retryBtn = null, string ignoreBtn = null, string yesBtn = null, string noBtn = null, string closeBtn = null);

        /// <summary>
        /// Asks for a user holding the permission; null when cancelled.
        /// </summary>
        IAuthData ShowCheckPermission(Permission permission, bool showConfirmPopupAnyway, string cancelBtn = null);

        /// <summary>
        /// Asks for a user holding the permissions as checkMode combines them; null when cancelled.
        /// </summary>
        IAuthData ShowCheckPermissions(IEnumerable<Permission> permissions, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtn = null);

        string ShowKeyboard(string title, bool acceptsReturn, string text, int maxLength, bool capitalize, bool isPassword,
            string okBtn = null, string cancelBtn = null);

        /// <summary>
        /// The keyboard that also takes card swipes or barcodes when enabled; null when cancelled.
        /// </summary>
        IInputResult ShowExtendedKeyboardDialog(string title, bool acceptsReturn, string text, int maxLength, bool capitalize, bool isPassword,
            bool enableCardSlider, bool enableBarcode, string okBtn = null, string cancelBtn = null);

        DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtn = null, string cancelBtn = null);

        /// <summary>
        /// The date is chosen between minDate and maxDate; null when cancelled.
        /// </summary>
        DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtn = null, string cancelBtn = null);

        DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtn = null, string cancelBtn = null);
    }
}
