/*
 * Modal dialog service. It shows plain messages (error, warning, info, ok) and two- or three-way
 * choices that return bool, bool? or an enum. A general Show returns DialogResult, and permission
 * checks and roll-ups return IAuthData. It also offers text, date and phone input popups and a
 * list display. Nearly every button caption is an optional string that may be null.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.MessageBox;

namespace IxteMex.Common.Ui.MvcFramework
{
    public interface IMessageBox
    {
        void ShowError(string message, [CanBeNull] string closeBtnText = null);

        /// <summary>
        /// canShowAtShutdown defaults to false and autoCloseTimeout to null; ShowOk and Show take
        /// the same pair.
        /// </summary>
        void ShowWarning(string warning, bool canShowAtShutdown = false, TimeSpan? autoCloseTimeout = null, [CanBeNull] string okBtnText = null);

        void ShowInfo(string message, [CanBeNull] string okBtnText = null);

        void ShowOk(string message, string title, bool canShowAtShutdown = false, TimeSpan? autoCloseTimeout = null, [CanBeNull] string okBtnText = null);

        bool ShowOkCancel(string message, string title = null, [CanBeNull] string okBtnText = null, [CanBeNull] string cancelBtnText = null);

        /// <summary>
        /// Takes no inputs and returns a nullable bool, giving three possible outcomes.
        /// </summary>
        bool? ShowConfirmSignature();

        bool ShowYesNo(string text, string title = null, [CanBeNull] string yesBtnText = null, [CanBeNull] string noBtnText = null);

        bool ShowRetryIgnore(string text, string title, [CanBeNull] string retryBtnText = null, [CanBeNull] string ignoreBtnText = null);

        bool ShowVariant1Variant2(string text, string caption, string variant1, string variant2);

        /// <summary>
        /// Returns bool? rather than bool, so there is a third result besides the two variants.
        /// </summary>
        bool? ShowVariant1Variant2Cancel(string text, string caption, string variant1, string variant2);

        /// <summary>
        /// Three variants need an enum result instead of a bool.
        /// </summary>
        MessageBoxVariants ShowVariant1Variant2Variant3(string text, string caption, string variant1, string variant2, string variant3);

        (BarcodeMessageBoxVariants, string) ShowBarcode(string text, string caption, string withoutBarcodeContent);

        /// <summary>
        /// Catch-all form: buttons defaults to Ok, and each of the seven button captions is
        /// optional.
        /// </summary>
        DialogResult Show(string text, string caption, MessageBoxButtons buttons = MessageBoxButtons.Ok, bool canShowAtShutdown = false, TimeSpan? autoCloseTimeout = null,
            [CanBeNull] string okBtnText = null, [CanBeNull] string cancelBtnText = null, [CanBeNull] string retryBtnText = null, [CanBeNull] string ignoreBtnText = null,
            [CanBeNull] string yesBtnText = null, [CanBeNull] string noBtnText = null, [CanBeNull] string closeBtnText = null);

        /// <summary>
        /// showConfirmPopupAnyway defaults to false and checkMode to All; both apply to the whole
        /// permissions sequence.
        /// </summary>
        IAuthData ShowCheckPermissions(IEnumerable<Permission> permissions, bool showConfirmPopupAnyway = false, PermissionsCheckMode checkMode = PermissionsCheckMode.All, [CanBeNull] string cancelBtnText = null);

        IAuthData ShowCheckPermissions(IEnumerable<Permission> permissions, [CanBeNull] string description, PermissionsCheckMode checkMode = PermissionsCheckMode.All);

        IAuthData ShowCheckPermission(Permission permission);

        /// <summary>
        /// Single-permission form with an extra ignoreNeverConfirmPermissionSetting switch, default
        /// false; ShowRollUp takes the same switch.
        /// </summary>
        IAuthData ShowCheckPermission(Permission permission, bool showConfirmPopupAnyway, bool ignoreNeverConfirmPermissionSetting = false, [CanBeNull] string cancelBtnText = null);

        /// <summary>
        /// Here allowCurrentUser and showConfirmPopupAnyway have no defaults and must be passed.
        /// </summary>
        IAuthData ShowCheckPermission(Permission permission, string action, string title, bool allowCurrentUser, bool showConfirmPopupAnyway);

        IAuthData ShowCheckPermission(Permission permission, [CanBeNull] string description);

        IAuthData ShowRollUp(string description, UserType userType, bool ignoreNeverConfirmPermissionSetting = false);

        string ShowKeyboardWithCancel(string title, bool acceptsReturn, [CanBeNull] string text, int maxLength);

        /// <summary>
        /// This overload has no defaults. The next one makes text empty and maxLength int.MaxValue,
        /// effectively unlimited, and adds isPassword plus captions.
        /// </summary>
        string ShowKeyboard(string title, bool acceptsReturn, string text, int maxLength, bool capitalize);

        string ShowKeyboard(string title, bool acceptsReturn, string text = "", int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, [CanBeNull] string okBtnText = null, [CanBeNull] string cancelBtnText = null);

        /// <summary>
        /// Returns IInputResult rather than a string, and adds enableCardSlider and enableBarcode
        /// flags.
        /// </summary>
        IInputResult ShowExtendedKeyboardDialog(string title, bool acceptsReturn, string text, int maxLength, bool capitalize, bool isPassword, bool enableCardSlider, bool enableBarcode, [CanBeNull] string okBtnText = null, [CanBeNull] string cancelBtnText = null);

        /// <summary>
        /// Each date popup returns DateTime?, so callers must handle a null result.
        /// </summary>
        DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, [CanBeNull] string okBtnText = null, [CanBeNull] string cancelBtnText = null);

        /// <summary>
        /// The calendar and date-time popups also take minDate and maxDate bounds.
        /// </summary>
        DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, [CanBeNull] string okBtnText = null, [CanBeNull] string cancelBtnText = null);

        DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, [CanBeNull] string okBtnText = null, [CanBeNull] string cancelBtnText = null);

        /// <summary>
        /// maxLength defaults to 15 characters. The country and city codes are optional.
        /// isCanSaveWithoutChanges lets the unchanged number be confirmed.
        /// </summary>
        string ShowPhoneKeyboard(string title, string phone, string countyPhoneCode = null, string cityPhoneCode = null, int maxLength = 15, bool isCanSaveWithoutChanges = true);

        /// <summary>
        /// These roll-ups take an allowed IUser as well as permissions, plus title and action
        /// texts; description is optional.
        /// </summary>
        IAuthData ShowRollUpForPermissionCheckOrAllowedUser(IEnumerable<Permission> permissions, PermissionsCheckMode permissionsCheckMode, IUser allowedUser, UserType userType, string title, string action, [CanBeNull] string description = null);

        IAuthData ShowRollUpForPermissionCheckOrAllowedUser(Permission permission, IUser user, string title, string action, [CanBeNull] string description);

        IAuthData ShowRollUpForAllowedUser(IUser user, string title, string action, [CanBeNull] string description);

        /// <summary>
        /// Shows a title, a text and a list of string items.
        /// </summary>
        void ShowListInfo(string title, string text, IList<string> items);
    }
}
