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
        IInputDialogResult ShowInputDialog(string title, InputDialogTypes type, int? initialValue);
        IReadOnlyCollection<int> ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<ValueTuple<string, int, int, int>> items);
    }
}
