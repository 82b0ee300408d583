using System.Collections.Generic;
using IxteMex.Api.Common.Security;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.UI
{
    public interface IViewManager
    {
        IInputDialogResult ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText);
        IUser ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText);
        IUser ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText);
        int ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText);
        IReadOnlyCollection<int> ShowQuantityChangerPopup(             string title, string? text, int minimalQuantity,             int maximalQuantity, IReadOnlyCollection<(string Name, int Quantity, int MinQuantity, int MaxQuantity)> items,             string? okBtnText, string? cancelBtnText);
        IInputDialogResult ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText);
    }
}
