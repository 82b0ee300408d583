/*
 * Serves a plugin's requests to show UI. Each dialog method first refuses to run once the manager
 * is disposed or when it is in background mode. It then validates its arguments and marshals the
 * call onto the UI thread through UiDispatcher.Execute, forwarding it to the controller's view
 * manager or to that view manager's message box. Background mode is fixed at construction: the
 * public constructor sets it when no progress-bar callback is given. The message-box popups share
 * the generic Show helper, and each maps its DialogResult into a bool or bool? answer.
 * Input-dialog results are converted to this API version's result type before returning.
 */
namespace IxteMex.Api.V8Preview3
{
    using System;
    using System.Linq;
    using System.Reactive;

    using Brarovo.CashServer.Services.Api;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Data;
    using IxteMex.Api.Data.Security;
    using IxteMex.Api.Data.View;
    using IxteMex.Api.V8Preview3.Data;
    using IxteMex.Api.V8Preview3.Extensions;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.UI;
    using IxteMex.Common.MessageBox;
    using IxteMex.Common.MVCFramework;
    using IxteMex.Common.MVCFramework.ModelInterfaces;
    using IxteMex.Controllers.Core;
    using Brarovo.Framework.Common;

    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// When true, no UI may be shown and every dialog method throws InvalidOperationException.
        /// ChangeProgressBarMessage is the one operation that skips this check.
        /// </summary>
        private bool IsBackground { get; }

        [Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
        public static PluginViewManager CreateInObsoleteWay()
        {
            return new PluginViewManager();
        }

        /// <summary>
        /// Creates a non-background instance with no callback, so ChangeProgressBarMessage does
        /// nothing on it.
        /// </summary>
        private PluginViewManager()
        {
            IsBackground = false;
        }

        public PluginViewManager(Action<string> changeProgressBarMessage)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            // Passing a null callback makes the instance a background one, and every popup method
            // on it then throws.
            IsBackground = changeProgressBarMessage == null;
        }

        /// <summary>
        /// Called at the start of every public entry point, so a disposed manager fails before
        /// touching the UI thread.
        /// </summary>
        private void CheckNotDisposed()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException("PluginViewManager");
            }
        }

        private void CheckNotBackground()
        {
            if (IsBackground)
            {
                throw new InvalidOperationException("It is background operation.");
            }
        }

        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Only Card, Number and Phone pass this check. Any other type throws before any UI is
            // shown.
            if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.Phone))
            {
                throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");
            }

            return ConvertToV8Preview3InputResult(UiDispatcher.Execute(() => Controller.ViewManager.ShowInputDialog(title, type, null, initialValue)));
        }

        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCode == null)
            {
                throw new ArgumentNullException(nameof(permissionCode));
            }

            // The code must match a known permission exactly. An unknown code throws instead of
            // opening the popup.
            Permission permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null)
            {
                throw new ArgumentException($"Permission \"{permissionCode}\" not found.");
            }

            return UiDispatcher.Execute(() =>
            {
                IAuthData userAuthData = ((IViewManagerBase)Controller.ViewManager).MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway, false);
                // A null result from the permission check is passed back as null. Otherwise the
                // authenticated user is projected into the API's User type.
                if (userAuthData == null)
                {
                    return null;
                }
                else
                {
                    User user = new Projector().CreateFrom(userAuthData.User);
                    return user;
                }
            });
        }

        IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCodes == null)
            {
                throw new ArgumentNullException(nameof(permissionCodes));
            }
            if (permissionCodes.Length == 0)
            {
                throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));
            }

            // Duplicates are removed so that the count comparison below counts distinct codes. For
            // example, ["A","A","B"] becomes ["A","B"], and two matched permissions pass. Without
            // this step the check would compare 3 with 2 and throw.
            permissionCodes = permissionCodes.Distinct().ToArray();

            Permission[] permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            if (permissions.Length < permissionCodes.Length)
            {
                // Lists every requested code with no match. For example, if A, B and C are
                // requested and only A is found, the message lists "B, C".
                throw new ArgumentException($"Permissions not found: {permissionCodes.Except(permissions.Select(p => p.Code)).Join(", ")}", nameof(permissionCodes));
            }

            return UiDispatcher.Execute(() =>
            {
                IAuthData userAuthData = ((IViewManagerBase)Controller.ViewManager).MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType());
                if (userAuthData == null)
                {
                    return null;
                }
                else
                {
                    User user = new Projector().CreateFrom(userAuthData.User);
                    return user;
                }
            });
        }

        int IViewManager.ShowChooserPopup(string title, System.Collections.Generic.IList<string> input, int selectedItemindex, ButtonWidth buttonWidth)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // An empty list returns -1 without showing UI, the same value as a null selection.
            if (input.Count == 0)
            {
                return -1;
            }

            // An out-of-range index means no item is preselected. For example, index 5 on three
            // items gives null.
            string selectedItem = (selectedItemindex >= 0 && selectedItemindex < input.Count) ? input[selectedItemindex] : null;

            string result = UiDispatcher.Execute(() =>
                Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth));

            // The chosen string is mapped back to its position with IndexOf, so with duplicate
            // strings the first match wins. For example, choosing the second "a" in ["a","b","a"]
            // returns 0.
            return (result == null) ? -1 : input.IndexOf(result);
        }

        System.Collections.Generic.IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, System.Collections.Generic.IReadOnlyCollection<(string, int, int, int)> items)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (string.IsNullOrWhiteSpace(title))
            {
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
            }
            if (title.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title length must be less or equal to 255.");
            }
            if (text != null && text.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(text), text, "Text length must be less or equal to 255.");
            }

            // Both overall bounds must lie in 0..1000, and the minimum must not exceed the
            // maximum. For example, min 5 with max 3 passes here but throws at the next check.
            if (minimalQuantity < 0 || minimalQuantity > 1000)
            {
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, "Minimal quantity value must be >= 0 and <= 1000.");
            }
            if (maximalQuantity < 0 || maximalQuantity > 1000)
            {
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, "Maximal quantity value must be >= 0 and <= 1000.");
            }
            if (minimalQuantity > maximalQuantity)
            {
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $@"Minimal quantity value must be <= {maximalQuantity}.");
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            // An empty item collection returns null without showing a popup.
            if (items.Count == 0)
            {
                return null;
            }

            // Each tuple's Item1 is its name, and Item3/Item4 are its own bounds. Item2 is not
            // validated here.
            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.Item1))
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item1, $@"Item name cannot be null or empty.");
                }
                if (item.Item1.Length > 255)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item1, "Item name length must be less or equal to 255.");
                }

                // Per-item bounds are checked only against maximalQuantity. For example, with
                // overall 2..10, an item range of 0..4 is accepted.
                if (item.Item3 < 0 || item.Item3 > maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item3, $@"Minimal quantity value of item '{item.Item1}' must be >= 0 and <= {maximalQuantity}.");
                }
                if (item.Item4 < 0 || item.Item4 > maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item4, $@"Maximal quantity value of item '{item.Item1}' must be >= 0 and <= {maximalQuantity}.");
                }
                if (item.Item3 > item.Item4)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item3, $@"Minimal quantity value of item '{item.Item1}' must be <= {item.Item4}.");
                }
            }

            return UiDispatcher.Execute(() =>
                Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // Maps each enabled input type to its tab title, added in the order numeric string,
            // barcode, phone.
            var inputTypeHints = new System.Collections.Generic.Dictionary<InputTypes, string>();

            if (settings.EnableNumericString)
            {
                inputTypeHints.Add(InputTypes.NumericString, settings.TabTitleNumericString);
            }
            if (settings.EnableBarcode)
            {
                inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
            }
            if (settings.EnablePhone)
            {
                inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);
            }

            // If no tab type is enabled, a card slider on its own falls back to the plain Card
            // input dialog. With nothing enabled at all, the call throws.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                {
                    // Called through the interface because ShowInputDialog is implemented
                    // explicitly. That call repeats the disposed and background checks.
                    return ((IViewManager) this).ShowInputDialog(title, InputDialogTypes.Card, null);
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
                }
            }

            return ConvertToV8Preview3InputResult(UiDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider)));
        }

        public void ShowOkPopup(string title, string message)
        {
            Show(mb => mb.ShowOk(message, title, false));
        }

        public void ShowClosePopup(string title, string message)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.Ok));
        }

        public void ShowErrorPopup(string message)
        {
            Show(mb => mb.ShowError(message));
        }

        public bool ShowYesNoPopup(string title, string message)
        {
            return Show(mb => mb.ShowYesNo(message, title));
        }

        public bool ShowOkCancelPopup(string title, string message)
        {
            // Any result other than Ok, such as Cancel, gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel)) == DialogResult.Ok;
        }

        public bool ShowRetryCancelPopup(string title, string message)
        {
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel)) == DialogResult.Retry;
        }

        public bool? ShowYesNoCancelPopup(string title, string message)
        {
            // Yes maps to true and No to false. Any other result, such as Cancel, maps to null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel)))
            {
                case DialogResult.Yes:
                    return true;
                case DialogResult.No:
                    return false;
                default:
                    return null;
            }
        }

        public bool? ShowRetryIgnoreCancelPopup(string title, string message)
        {
            // Retry maps to true and Ignore to false. Any other result maps to null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel)))
            {
                case DialogResult.Retry:
                    return true;
                case DialogResult.Ignore:
                    return false;
                default:
                    return null;
            }
        }

        public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false)
        {
            // The message box takes isMultiline before initialText, so the arguments are reordered
            // here.
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false,
            bool enableCardSlider = false, bool enableBarcode = false)
        {
            return ConvertToV8Preview3InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode)));
        }

        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title)
        {
            return Show(mb => mb.ShowDateNumpadPopup(selectedDate, title));
        }

        public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate)
        {
            return Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate));
        }

        public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate)
        {
            return Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate));
        }

        public void ChangeProgressBarMessage(string message)
        {
            // The null check runs before the disposed check, so a null message throws
            // ArgumentNullException even on a disposed instance.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            CheckNotDisposed();

            // Background mode is not checked, so background operations can report progress.
            // Without a callback the call does nothing.
            changeProgressBarMessage?.Invoke(message);
        }

        /// <summary>
        /// The shared path for message-box popups: it runs the disposed and background checks, then
        /// evaluates func against the controller's message box on the UI thread and returns its
        /// result.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBox, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();

            return UiDispatcher.Execute(() => func(((IViewManagerBase)Controller.ViewManager).MessageBox));
        }

        private void Show(Action<IMessageBox> action)
        {
            Show(mb =>
                {
                    action(mb);
                    // Returning Unit.Default lets the void overload reuse the generic path, with
                    // the same checks and the same UI-thread dispatch.
                    return Unit.Default;
                });
        }
    }
}
