using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.UI
{
    public interface IViewManager
    {
        IUser ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway);
        IUser ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode);
        int ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth);
        IInputDialogResult ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings);
        IInputDialogResult ShowInputDialog(string title, InputDialogTypes type, int? initialValue = null);
        IReadOnlyCollection<int> ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string Name, int RepresentedQuantity, int MinimalQuantity, int MaximalQuantity)> items);
        void ChangeProgressBarMessage(string message);
        DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate);
        void ShowClosePopup(string title, string message);
        DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title);
        DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate);
        void ShowErrorPopup(string message);
        IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false);
        string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false);
        bool ShowOkCancelPopup(string title, string message);
        void ShowOkPopup(string title, string message);
        bool ShowRetryCancelPopup(string title, string message);
        bool? ShowRetryIgnoreCancelPopup(string title, string message);
        bool? ShowYesNoCancelPopup(string title, string message);
        bool ShowYesNoPopup(string title, string message);
    }
}
