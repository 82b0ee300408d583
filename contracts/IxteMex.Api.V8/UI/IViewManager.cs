using IxteMex.Api.Data.Security;

namespace IxteMex.Api.UI
{
    public interface IViewManager
    {
        IxteMex.Api.Data.Security.IUser ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway);
        IxteMex.Api.Data.Security.IUser ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode);
        int ShowChooserPopup(string title, System.Collections.Generic.IList<string> input, int selectedItemindex, ButtonWidth buttonWidth);
        IxteMex.Api.Data.View.IInputDialogResult ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings);
        IxteMex.Api.Data.View.IInputDialogResult ShowInputDialog(string title, IxteMex.Api.Data.View.InputDialogTypes type, int? initialValue);
        System.Collections.Generic.IReadOnlyCollection<int> ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, System.Collections.Generic.IReadOnlyCollection<(string name, int initialQuantity, int minimalQuantity, int maximalQuantity)> items);
    }
}
