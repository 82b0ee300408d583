/*
 * Lets plugins show popups and dialogs and pick an order to open after an operation, running every
 * UI call on the main thread through the resolved dispatcher. Each popup entry point first checks
 * that the instance is not disposed and is not in background mode. Background mode is fixed in the
 * constructor when no progress-bar callback is given. Arguments are checked on the caller's thread
 * before anything is sent to the UI, so bad input throws without showing a popup. Message box
 * popups go through the generic Show helper, and void popups are adapted to it through a
 * Unit-returning overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Api.Data.Licenses;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview3.Data;
using IxteMex.Api.V9Preview3.Editors;
using IxteMex.Api.V9Preview3.Extensions;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IMainThreadDispatcher = Brarovo.Framework.Common.IMainThreadDispatcher;
using UnitRx = System.Reactive.Unit;

namespace IxteMex.Api.V9Preview3
{
    /// <summary>
    /// Plugin view manager implementation.
    /// </summary>
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// Resolved from the DI container on every access, not cached, so each popup call looks up
        /// the dispatcher again.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
        }

        /// <summary>
        /// True when the constructor got no progress-bar callback; every popup method then throws
        /// InvalidOperationException through CheckNotBackground.
        /// </summary>
        private bool IsBackground { get; }

        private bool CanNavigateAfterOperation { get; }

        /// <summary>
        /// Null until NavigateToOrderAfterOperation succeeds; a later successful call replaces the
        /// earlier target.
        /// </summary>
        internal IScreenToNavigate ScreenToNavigateAfterOperation { get; private set; }

        /// <summary>
        /// Performs a new instance of PluginViewManager
        /// </summary>
        /// <param name="changeProgressBarMessage">The method which will be invoked when <see cref="IViewManager.ChangeProgressBarMessage"/> is called. If null than all other method will throw <see cref="InvalidOperationException"/> (E.g. background operation ot timer).</param>
        /// <param name="canNavigateAfterOperation">Can navigate after operation.</param>
        public PluginViewManager(Action<string> changeProgressBarMessage, bool canNavigateAfterOperation = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            IsBackground = changeProgressBarMessage == null;
            // Navigation is never allowed in background mode, even if asked for: passing (null,
            // true) gives IsBackground true and CanNavigateAfterOperation false.
            CanNavigateAfterOperation = !IsBackground && canNavigateAfterOperation;
        }

        /// <summary>
        /// Popup methods, ChangeProgressBarMessage and NavigateToOrderAfterOperation call this
        /// before doing any UI work.
        /// </summary>
        private void CheckNotDisposed()
        {
            if (Disposed) throw new ObjectDisposedException("PluginViewManager");
        }

        private void CheckNotBackground()
        {
            if (IsBackground) throw new InvalidOperationException("It is background operation.");
        }

        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            // Only Card, Number or both flags combined are accepted; any other value, including no
            // flags, is rejected before the dispatcher is touched.
            if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.Card | InputDialogTypes.Number))
            {
                throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");
            }

            // The API enum is cast to the common enum by its underlying value, and the popup's raw
            // result is converted to the V9Preview3 result type.
            return ConvertToV9Preview3InputResult(MainThreadDispatcher.Execute(() => Controller.ViewManager.MessageBox.ShowInputPopup(title, (IxteMex.Common.InputDialogTypes) type, initialValue, okBtnText, cancelBtnText)));
        }

        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // A null code is rejected first, so the lookup below never compares against null.
            if (permissionCode == null) throw new ArgumentNullException(nameof(permissionCode));

            // Lookup is by exact string equality on the code, so a code that differs only in case
            // is reported as not found.
            var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null)
            {
                throw new ArgumentException($@"Permission ""{permissionCode}"" not found.");
            }

            return MainThreadDispatcher.Execute(() =>
            {
                var authData = Controller.ViewManager.MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway: showConfirmPopupAnyway, checkAllPermissions: false, cancelBtnText: cancelBtnText);
                // When the popup returns no auth data, the caller gets null instead of a user.
                if (authData == null)
                    return null;
                // The authenticated user is projected into the API's IUser shape inside the
                // main-thread call.
                return new Projector().CreateFrom(authData.User);
            });
        }

        IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText)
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

            // Duplicates are removed so the count check below is exact: ["A","A","B"] becomes
            // ["A","B"], and two matched permissions then equal two codes.
            permissionCodes = permissionCodes.Distinct().ToArray();

            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            // Fewer matches than codes means some codes are unknown; with codes ["A","X"] and only
            // A defined, the message reads "Permissions not found: X".
            if (permissions.Length < permissionCodes.Length)
            {
                var notFound = permissionCodes.Except(permissions.Select(p => p.Code)).Join(", ");
                throw new ArgumentException("Permissions not found: " + notFound, nameof(permissionCodes));
            }

            return MainThreadDispatcher.Execute(() =>
            {
                // The API check mode is converted to the Brarovo type before it is passed to the
                // message box.
                var authData = Controller.ViewManager.MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway: showConfirmPopupAnyway, permissionsCheckMode: checkMode.ToBrarovoType(), cancelBtnText: cancelBtnText);
                if (authData == null)
                    return null;
                return new Projector().CreateFrom(authData.User);
            });
        }

        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // An empty list returns -1 at once, the same value as a closed popup, and shows
            // nothing.
            if (input.Count == 0)
            {
                return -1;
            }

            // An out-of-range index just means no preselection: index 5 with three items gives
            // null.
            var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count ? null : input[selectedItemindex];

            var item = MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int) buttonWidth, closeBtnText));

            // The popup returns the chosen string, which is mapped back by IndexOf, so with
            // ["a","b","a"] picking the third item returns 0.
            return item == null ? -1 : input.IndexOf(item);
        }

        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Title is required and at most 255 characters; text is optional but has the same
            // length limit.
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

            // Both overall bounds must lie in 0..1000 and minimal must not exceed maximal; for
            // example 5..3 throws on minimalQuantity.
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
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // An empty item list returns null without showing the popup.
            if (items.Count == 0)
            {
                return null;
            }

            // Each item's bounds are checked against the popup-wide maximalQuantity, not its
            // minimal; with maximalQuantity 10, an item range of 0..12 throws on the item's
            // maximum.
            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.name))
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.name, "Item name cannot be null or empty.");
                }
                if (item.name.Length > 255)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.name, "Item name length must be less or equal to 255.");
                }
                if (item.minimalQuantity < 0 || item.minimalQuantity > maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");
                }
                if (item.maximalQuantity < 0 || item.maximalQuantity > maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.maximalQuantity, $"Maximal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");
                }
                if (item.minimalQuantity > item.maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be <= {item.maximalQuantity}.");
                }
            }

            // The popup's result is returned as is; only the arguments above are checked here.
            return MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items, okBtnText, cancelBtnText));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // Maps each enabled input type to its tab title, added in numeric, barcode, phone
            // order.
            var inputTypeHints = new Dictionary<InputTypes, string>();
            // Any NumericInputMode other than Integer or Decimal adds no numeric tab.
            switch (settings.NumericInputMode)
            {
                case NumericInputMode.Integer:
                    inputTypeHints.Add(InputTypes.Numeric, settings.TabTitleNumericString);
                    break;
                case NumericInputMode.Decimal:
                    inputTypeHints.Add(InputTypes.PluginDecimal, settings.TabTitleNumericString);
                    break;
            }
            if (settings.EnableBarcode)
            {
                inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
            }
            if (settings.EnablePhone)
            {
                inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);
            }

            // With no tabs, a card slider alone falls back to the plain card input dialog,
            // dropping the hint, settings and button texts; with nothing enabled at all, the call
            // throws.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                {
                    // Calling through the interface runs the disposed and background checks again;
                    // both have already passed here.
                    return ((IViewManager) this).ShowInputDialog(title, InputDialogTypes.Card, null, null, null);
                }
                throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
            }

            // The settings object is converted with FromApi and the card-slider flag is passed on
            // its own next to the tab map.
            return ConvertToV9Preview3InputResult(MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider, settings.FromApi(), okBtnText, cancelBtnText)));
        }

        /// <summary>
        /// The public popups below get their disposed and background checks from the Show helper,
        /// not from their own code.
        /// </summary>
        public void ShowOkPopup(string title, string message, string okBtnText = null)
        {
            Show(mb => mb.ShowOk(message, title, okBtnText: okBtnText));
        }

        public void ShowClosePopup(string title, string message, string closeBtnText = null)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.Close, false, closeBtnText: closeBtnText));
        }

        public void ShowErrorPopup(string message, string closeBtnText = null)
        {
            Show(mb => mb.ShowError(message, closeBtnText: closeBtnText));
        }

        public bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null)
        {
            return Show(mb => mb.ShowYesNo(message, title, yesBtnText: yesBtnText, noBtnText: noBtnText));
        }

        public bool ShowOkCancelPopup(string title, string message, string okBtnText = null, string cancelBtnText = null)
        {
            // Any result other than Ok, including a close, gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel, okBtnText: okBtnText, cancelBtnText: cancelBtnText)) == DialogResult.Ok;
        }

        public bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null)
        {
            // Only Retry counts as true; any other result gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel, retryBtnText: retryBtnText, cancelBtnText: cancelBtnText)) == DialogResult.Retry;
        }

        /// <summary>
        /// Three-way answer: Yes gives true, No gives false, and any other result gives null.
        /// </summary>
        public bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null)
        {
            var result = Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel, yesBtnText: yesBtnText, noBtnText: noBtnText, cancelBtnText: cancelBtnText));
            switch (result)
            {
                case DialogResult.Yes:
                    return true;
                case DialogResult.No:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Retry gives true, Ignore gives false, and any other result gives null.
        /// </summary>
        public bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null, string ignoreBtnText = null,
            string cancelBtnText = null)
        {
            var result = Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel, retryBtnText: retryBtnText, ignoreBtnText: ignoreBtnText, cancelBtnText: cancelBtnText));
            switch (result)
            {
                case DialogResult.Retry:
                    return true;
                case DialogResult.Ignore:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The message box takes isMultiline before initialText, so the call below reorders the two
        /// arguments on purpose.
        /// </summary>
        public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue, bool capitalize = false,
            bool isPassword = false, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword, okBtnText, cancelBtnText));
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue,
            bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false, string okBtnText = null, string cancelBtnText = null)
        {
            // Same argument reordering as ShowKeyboard, with the raw result converted to the
            // V9Preview3 input result.
            return ConvertToV9Preview3InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode, okBtnText, cancelBtnText)));
        }

        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowDateNumpadPopup(selectedDate, title, okBtnText, cancelBtnText));
        }

        public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// The null check comes before the disposed check, and there is no background check: in
        /// background mode the callback is null, so the call does nothing.
        /// </summary>
        public void ChangeProgressBarMessage(string message)
        {
            if(message == null)
                throw new ArgumentNullException(nameof(message));

            CheckNotDisposed();
            
            changeProgressBarMessage?.Invoke(message);
        }

        /// <summary>
        /// Checks run in a fixed order: argument, disposal, navigation allowed, logged-in user,
        /// order exists, not a delivery, open status, access rights.
        /// </summary>
        public void NavigateToOrderAfterOperation(IOrder apiOrder)
        {
            if (apiOrder == null)
            {
                throw new ArgumentNullException(nameof(apiOrder));
            }

            CheckNotDisposed();

            if (!CanNavigateAfterOperation)
            {
                throw new InvalidOperationException("Navigation after operation not supported.");
            }

            // An active session with a user is needed because the access-permission check below is
            // made for that user.
            var currentUser = ServiceFactory.Instance.Users.ActiveSession?.User;
            if (currentUser == null)
            {
                throw new InvalidOperationException("Current logged user must be not null.");
            }

            // TryGet returns null for an unknown id, which is reported as EntityNotFoundException
            // with the API order type.
            var order = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(apiOrder.Id);

            if (order == null)
            {
                throw new EntityNotFoundException(apiOrder.Id, typeof(IOrder));
            }

            // Delivery orders are refused even when they exist and are open.
            if (order is IDeliveryOrderEntity)
            {
                throw new ConstraintViolationException("Navigation to delivery order is not supported.");
            }

            // Both status and access checks run before the target is stored, so the stored screen
            // only changes once they have passed.
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, currentUser);

            // No navigation happens here; the order is only recorded as the screen to open after
            // the operation.
            ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(order);
        }

        /// <summary>
        /// Runs the disposed and background checks, then calls the delegate with the message box on
        /// the main thread and returns its result to the caller.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBox, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();

            return MainThreadDispatcher.Execute(() => func.Invoke(Controller.ViewManager.MessageBox));
        }

        /// <summary>
        /// Wraps a void action in a Unit-returning function so void and valued popups share one
        /// dispatch path.
        /// </summary>
        private void Show(Action<IMessageBox> action)
        {
            Show<UnitRx>(mb =>
            {
                action.Invoke(mb);
                return UnitRx.Default;
            });
        }
    }
}
