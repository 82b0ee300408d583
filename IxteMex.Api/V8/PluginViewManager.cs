/*
 * Gives plug-ins using the V8 API their dialogs, popups and progress-bar updates. Each dialog
 * method first rejects a disposed or background instance, then checks its arguments before any UI
 * appears. It then runs the work through UiDispatcher.Execute against the controller's view
 * manager, its message box or ViewManagerForApi, and turns the results into V8 API types. The
 * constructor fixes background mode: a null progress callback makes every dialog throw
 * InvalidOperationException, and only ChangeProgressBarMessage still works. Message-box calls
 * share the private Show overloads, and input-dialog results pass through ConvertToV8InputResult.
 */
extern alias IxteMexApiV8;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Extensions;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IMessageBox = IxteMex.Common.Ui.MvcFramework.IMessageBox;
using IxteMex.Controllers.Core;
using System;
using System.Linq;

namespace IxteMex.Api.V8
{
    using PermissionsCheckMode = IxteMexApiV8::IxteMex.Api.PermissionsCheckMode;
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// Callback that forwards progress text to whoever built this instance; the public
        /// constructor also uses its nullness to decide background mode.
        /// </summary>
        private readonly Action<string> changeProgressBarMessage;

        /// <summary>
        /// Set once in a constructor; when true, CheckNotBackground makes every dialog method
        /// throw, while ChangeProgressBarMessage is still allowed.
        /// </summary>
        private bool IsBackground { get; }

        /// <summary>
        /// Goes through the private constructor, so the instance is not background and dialogs are
        /// allowed, but it has no progress callback and ChangeProgressBarMessage does nothing.
        /// </summary>
        [Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
        public static PluginViewManager CreateInObsoleteWay()
        {
            return new PluginViewManager();
        }

        /// <summary>
        /// Leaves changeProgressBarMessage null but forces IsBackground to false, unlike the public
        /// constructor, where a null callback would mean background.
        /// </summary>
        private PluginViewManager()
        {
            IsBackground = false;
        }

        // V8's IViewManager has no navigation call, so nothing records a screen here: it stays null.
        internal Brarovo.CashServer.Services.Api.IScreenToNavigate ScreenToNavigateAfterOperation { get; private set; }

        /// <summary>
        /// Passing null for changeProgressBarMessage makes the instance background, so every dialog
        /// method throws and only progress messages are accepted.
        /// </summary>
        public PluginViewManager(Action<string> changeProgressBarMessage, bool canNavigateAfterOperation = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            IsBackground = changeProgressBarMessage == null;
        }

        /// <summary>
        /// Called at the start of every public entry point, so a disposed instance fails before any
        /// argument checks or UI work.
        /// </summary>
        private void CheckNotDisposed()
        {
            if (Disposed)
                throw new ObjectDisposedException(nameof(PluginViewManager));
        }

        /// <summary>
        /// Runs after the disposal check in every dialog path, so a disposed background instance
        /// reports ObjectDisposedException rather than InvalidOperationException.
        /// </summary>
        private void CheckNotBackground()
        {
            if (IsBackground)
                throw new InvalidOperationException("It is background operation.");
        }

        IxteMexApiV8::IxteMex.Api.Data.View.IInputDialogResult IViewManager.ShowInputDialog(string title, IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes type,
            int? initialValue)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Only the three listed types are accepted. type.ToString() is passed to
            // ShowInputPopup as the popup kind, so the enum member's name is what selects the
            // popup.
            if (type.NotIn(IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes.Card, IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes.Number, IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes.NumpadBarcodePhoneSlider))
                throw new ArgumentOutOfRangeException(nameof(type), type, $"Type must be {nameof(IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes)}.{nameof(IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes.Card)} or {nameof(IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes)}.{nameof(IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes.Number)}");

            return ConvertToV8InputResult(UiDispatcher.Execute(() => IxteMex.Common.MvcFramework.ViewManagerForApi.Instance.ShowInputPopup(title, type.ToString(), initialValue)));
        }

        IxteMexApiV8::IxteMex.Api.Data.Security.IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));

            // The code must match a Permission.VALUES entry exactly; an unknown code throws before
            // any popup is shown.
            var permission = Brarovo.Data.Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null)
                throw new ArgumentException($"Permission \"{permissionCode}\" not found.");

            return UiDispatcher.Execute(
                () =>
                {
                    var authData = Controller.ViewManager.MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway);
                    // A null authData (no authorization) gives a null user; otherwise the
                    // authorizing user is projected into the V8 data type.
                    return authData == null ? null : new Data.Projector().CreateFrom(authData.User);
                });
        }

        IxteMexApiV8::IxteMex.Api.Data.Security.IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCodes == null)
                throw new ArgumentNullException(nameof(permissionCodes));
            if (permissionCodes.Length == 0)
                throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

            // Duplicates are removed first so the count comparison below is meaningful. For
            // example, ["A","A","B"] becomes ["A","B"]; if only A is known, 1 < 2 and the message
            // lists "B".
            permissionCodes = permissionCodes.Distinct().ToArray();
            var permissions = Brarovo.Data.Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            if (permissions.Length < permissionCodes.Length)
                throw new ArgumentException($"Permissions not found: {permissionCodes.Except(permissions.Select(p => p.Code)).Join(", ")}", nameof(permissionCodes));

            return UiDispatcher.Execute(
                () =>
                {
                    var authData = Controller.ViewManager.MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType());
                    return authData == null ? null : new Data.Projector().CreateFrom(authData.User);
                });
        }


        int IViewManager.ShowChooserPopup(string title, System.Collections.Generic.IList<string> input,
            int selectedItemindex, ButtonWidth buttonWidth)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (input == null)
                throw new ArgumentNullException(nameof(input));
            // An empty list returns -1 at once, the same value as a cancelled chooser, without
            // showing anything.
            if (input.Count == 0)
                return -1;

            // An index outside the list means no preselection. With 3 items, -1 or 5 both give
            // null.
            var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count ? null : input[selectedItemindex];
            var result = UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth));
            if (result == null)
                return -1;

            // The popup returns the chosen string, which is mapped back by IndexOf, so equal
            // strings resolve to the first one. In ["a","b","a"], choosing either "a" returns 0.
            return input.IndexOf(result);
        }

        System.Collections.Generic.IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, System.Collections.Generic.IReadOnlyCollection<(string name, int initialQuantity, int minimalQuantity, int maximalQuantity)> items)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Title must contain non-whitespace characters and be at most 255 characters long;
            // text may be null, but otherwise it has the same length limit.
            if (string.IsNullOrWhiteSpace(title))
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
            if (title.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title length must be less or equal to 255.");

            if (text != null && text.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(text), text, "Text length must be less or equal to 255.");

            // Overall bounds must each lie in 0..1000, with minimalQuantity ≤ maximalQuantity; for
            // example 5..3 throws on minimalQuantity.
            if (minimalQuantity < 0 || minimalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, "Minimal quantity value must be >= 0 and <= 1000.");

            if (maximalQuantity < 0 || maximalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, "Maximal quantity value must be >= 0 and <= 1000.");

            if (minimalQuantity > maximalQuantity)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

            if (items == null)
                throw new ArgumentNullException(nameof(items));
            // No items returns null without showing the popup.
            if (items.Count == 0)
                return null;

            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.name))
                    throw new ArgumentOutOfRangeException(nameof(items), item.name, "Item name cannot be null or empty.");

                if (item.name.Length > 255)
                    throw new ArgumentOutOfRangeException(nameof(items), item.name, "Item name length must be less or equal to 255.");

                // Each item's bounds are checked only against the overall maximum and its own
                // range. With overall 5..10, an item range of 0..10 passes, and 3..11 fails on its
                // maximum.
                if (item.minimalQuantity < 0 || item.minimalQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");

                if (item.maximalQuantity < 0 || item.maximalQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.maximalQuantity, $"Maximal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");

                if (item.minimalQuantity > item.maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be <= {item.maximalQuantity}.");
            }

            // The popup's returned collection goes back to the plug-in unchanged.
            return UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items));
        }

        IxteMexApiV8::IxteMex.Api.Data.View.IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint,
            ExtendedInputDialogSettings settings)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // Tabs are added in the order number, barcode, phone, each with its settings title.
            // The card slider is not a tab and is passed separately below.
            var inputTypeHints = new System.Collections.Generic.Dictionary<IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes, string>();
            if (settings.EnableNumericString)
                inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Number, settings.TabTitleNumericString);
            if (settings.EnableBarcode)
                inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Barcode, settings.TabTitleBarcode);
            if (settings.EnablePhone)
                inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Phone, settings.TabTitlePhone);

            // With no tab enabled, card-only settings fall back to the plain card input dialog;
            // with nothing enabled at all, the call throws.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                    return ((IViewManager) this).ShowInputDialog(title, IxteMexApiV8::IxteMex.Api.Data.View.InputDialogTypes.Card);
                throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
            }
            
            // The card slider flag travels alongside the tab hints, so a card swipe can be
            // accepted on any tab.
            return ConvertToV8InputResult(UiDispatcher.Execute(
                () => IxteMex.Common.MvcFramework.ViewManagerForApi.Instance.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider)));
        }

        public void ShowOkPopup(string title, string message)
        {
            // The message box takes the message before the title, the reverse of this method's
            // parameters; the same swap appears in the popups below.
            Show(mb => mb.ShowOk(message, title));
        }

        public void ShowClosePopup(string title, string message)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.Close));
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
            // Only DialogResult.Ok gives true; any other result, including a dismissal, gives
            // false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel)) == DialogResult.Ok;
        }
        
        public bool ShowRetryCancelPopup(string title, string message)
        { 
            // Only DialogResult.Retry gives true; every other result gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel)) == DialogResult.Retry;
        }
        
        public bool? ShowYesNoCancelPopup(string title, string message)
        {
            // Yes gives true and No gives false; Cancel or any other result gives null.
            var res = Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel));
            if (res == DialogResult.Yes)
                return true;
            else if (res == DialogResult.No)
                return false;
            else
                return null;
        }

        public bool? ShowRetryIgnoreCancelPopup(string title, string message)
        { 
            // Retry gives true and Ignore gives false; Cancel or any other result gives null.
            var res = Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel));
            if (res == DialogResult.Retry)
                return true;
            else if (res == DialogResult.Ignore)
                return false;
            else
                return null;
        }

        public string ShowKeyboard(
            string title, 
            string initialText = "", 
            bool isMultiline = true, 
            int maxLength = Int32.MaxValue, 
            bool capitalize = false, 
            bool isPassword = false)
        {
            // The message box takes isMultiline before initialText, so the argument order differs
            // from this signature.
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));
        }

        public IxteMexApiV8::IxteMex.Api.Data.View.IInputDialogResult ShowExtendedKeyboardDialog(
            string title, 
            string initialText = "", 
            bool isMultiline = true, 
            int maxLength = Int32.MaxValue, 
            bool capitalize = false, 
            bool isPassword = false, 
            bool enableCardSlider = false, 
            bool enableBarcode = false)
        {
            // The keyboard result goes through the same conversion as the input dialogs, so typed
            // text, a card or a barcode each arrive as their V8 result type.
            return ConvertToV8InputResult(Show(mb =>
                mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword,
                enableCardSlider, enableBarcode)));
        }

        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title)
        {
            // A null result is passed back as is, the same as in the calendar and date-time popups
            // below.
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
            // The null check comes before the disposal check, and there is no background check,
            // because this is the one call a background instance is meant to make.
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            
            CheckNotDisposed();
            
            // With no callback, as in the obsolete factory, the message is silently dropped.
            changeProgressBarMessage?.Invoke(message);
        }
        
        /// <summary>
        /// Reads Controller.ViewManager.MessageBox inside the dispatched delegate, so the message
        /// box is fetched where the popup runs, not on the caller's thread.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBox, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();

            return UiDispatcher.Execute(() => func(Controller.ViewManager.MessageBox));
        }
        
        private void Show(Action<IMessageBox> action)
        {
            // Wraps the action in a function returning Unit.Default, so void popups share the same
            // checks and dispatch as popups that return a value.
            Show(mb =>
            {
                action(mb);
                return System.Reactive.Unit.Default;
            });
        }
        

        /// <summary>
        /// As V10's: the dialog's result as the plug-in sees it: a number, a card, or the entered text (text,
        /// phone and barcode tabs); nothing (cancelled) or an unknown result is null.
        /// </summary>
        private static IxteMexApiV8::IxteMex.Api.Data.View.IInputDialogResult ConvertToV8InputResult(Brarovo.CashServer.Services.Api.IInputResult result)
        {
            // Cases are tried in order, and a null result matches no type pattern, so it falls to
            // the default case, as a cancelled dialog does.
            switch (result)
            {
                case IxteMex.Common.MVCFramework.ModelInterfaces.NumberInputResult number:
                    return new IxteMexApiV8::IxteMex.Api.Data.View.NumberInputDialogResult(number.Number);
                case Brarovo.CashServer.Services.Api.CardInputResult card:
                    // Card results are turned into the API's card result by the ToApi extension;
                    // the other cases build V8 result objects directly.
                    return card.ToApi();
                case Brarovo.CashServer.Services.Api.StringInputResult text:
                    return new IxteMexApiV8::IxteMex.Api.Data.View.StringInputDialogResult(text.Result);
                case IxteMex.Common.MVCFramework.ModelInterfaces.PhoneInputResult phone:
                    // Phone and barcode results both arrive as plain string results, so the
                    // plug-in cannot tell which tab produced the text.
                    return new IxteMexApiV8::IxteMex.Api.Data.View.StringInputDialogResult(phone.PhoneNumber);
                case IxteMex.Common.MVCFramework.ModelInterfaces.BarcodeInputResult barcode:
                    return new IxteMexApiV8::IxteMex.Api.Data.View.StringInputDialogResult(barcode.Barcode);
                default:
                    return null;
            }
        }
    }
}
