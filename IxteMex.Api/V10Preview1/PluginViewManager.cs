/*
 * Gives plug-ins the host's dialogs, message boxes, progress-bar text and a post-operation jump to
 * an order, through the V10Preview1 IViewManager API. Each UI call first checks Disposed and then
 * rejects background instances, which are built without a progress-bar delegate. It then validates
 * its arguments, runs the host popup on the main thread through MainThreadDispatcher.Execute, and
 * converts the host result into API types. The message-box methods all go through the private
 * generic Show. NavigateToOrderAfterOperation only records a screen in
 * ScreenToNavigateAfterOperation, which is left for other code to read once the plug-in operation
 * ends.
 */
extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using System;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using System.Collections.Generic;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Реализация интерфейса работы с окнами заказа.
    /// </summary>
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// Resolved from the DI container on every access rather than cached. Each dialog call goes
        /// through its Execute so the host UI runs on the main thread, and Execute's return value
        /// becomes the method's result.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

        /// <summary>
        /// True when the instance was built without a progress-bar delegate. Then every dialog
        /// method throws InvalidOperationException, while ChangeProgressBarMessage just does
        /// nothing.
        /// </summary>
        private bool IsBackground { get; }

        /// <summary>
        /// Fixed at construction. It is false whenever IsBackground is true, whatever the caller
        /// asked for.
        /// </summary>
        private bool CanNavigateAfterOperation { get; }

        /// <summary>
        /// Null in background mode, which is why it is only invoked with the null-conditional
        /// operator.
        /// </summary>
        private readonly Action<string> changeProgressBarMessage;

        /// <summary>
        /// Null until NavigateToOrderAfterOperation succeeds. Each later successful call replaces
        /// the stored screen, so the last order wins.
        /// </summary>
        internal IScreenToNavigate ScreenToNavigateAfterOperation { get; private set; }

        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="PluginViewManager"/>.
        /// </summary>
        /// <param name="changeProgressBarMessage">Делегат изменения сообщения прогресс бара.</param>
        /// <param name="canNavigateAfterOperation">Можно показать заказ после выполнения плагином операции.</param>
        public PluginViewManager(Action<string> changeProgressBarMessage, bool canNavigateAfterOperation = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            // Background mode is derived from the delegate alone: for example, (null, true) gives
            // IsBackground = true and, on the next line, CanNavigateAfterOperation = false.
            IsBackground = changeProgressBarMessage == null;
            CanNavigateAfterOperation = !IsBackground && canNavigateAfterOperation;
        }

        /// <summary>
        /// Проверяет возможность выполнения операции.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Объект освобожден.</exception>
        private void CheckNotDisposed()
        {
            // Callers run this before CheckNotBackground, so a disposed background instance
            // reports ObjectDisposedException rather than InvalidOperationException.
            if (Disposed)
            {
                throw new ObjectDisposedException("PluginViewManager");
            }
        }

        /// <summary>
        /// Проверяет возможность выполнения операции в фоновом режиме.
        /// </summary>
        /// <exception cref="InvalidOperationException">Операция выполняется в фоновом режиме.</exception>
        private void CheckNotBackground()
        {
            if (IsBackground)
            {
                throw new InvalidOperationException("It is background operation.");
            }
        }

        #region Реализация IViewManager

        /// <inheritdoc />
        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Number, Card and Keyboard are the only accepted types; any other value throws before
            // a popup is shown. The host receives the enum member name as a string, e.g. "Card".
            if (type.NotIn(InputDialogTypes.Number, InputDialogTypes.Card, InputDialogTypes.Keyboard))
            {
                throw new ArgumentOutOfRangeException("type", type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");
            }

            // The host popup returns an IInputResult, which is mapped to the API result; a result
            // of a type the converter does not handle becomes null.
            return ConvertToV10Preview1InputResult(
                MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowInputPopup(title, type.ToString(), initialValue, okBtnText: okBtnText, closeBtnText: cancelBtnText))
            );
        }

        /// <inheritdoc />
        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // The code lookup below would not match a null code; checking it here gives
            // ArgumentNullException instead of a not-found ArgumentException.
            if (permissionCode == null)
            {
                throw new ArgumentNullException("permissionCode");
            }

            // Exact, case-sensitive string comparison over Permission.VALUES; the first permission
            // with that code is used.
            var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null)
            {
                    throw new ArgumentException($"Permission \"{permissionCode}\" not found.");
            }

            return MainThreadDispatcher.Execute(() =>
                {
                    // A null user from the host yields null for the plug-in; otherwise the host's
                    // user is projected to the API IUser with a new Projector.
                    var user = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermission(permission, showConfirmPopupAnyway, cancelBtn: cancelBtnText);
                    return user == null
                        ? null
                        : new Projector().CreateFrom(user.User);
                });
        }

        /// <inheritdoc />
        IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCodes == null)
            {
                throw new ArgumentNullException("permissionCodes");
            }

            if (permissionCodes.Length == 0)
            {
                throw new ArgumentException("Permission codes array is empty", "permissionCodes");
            }

            // Duplicates are removed first so the length comparison below works: ["A","A"] with A
            // known finds one permission against one distinct code and does not throw.
            permissionCodes = permissionCodes.Distinct().ToArray();
            // The resulting array follows the order of Permission.VALUES, not the order of the
            // codes passed in.
            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            // Fewer matches than distinct codes means some codes are unknown. For example,
            // ["A","X"] with only A defined gives 1 < 2 and the message "Permissions not found:
            // X".
            if (permissions.Length < permissionCodes.Length)
            {
                throw new ArgumentException($"Permissions not found: {string.Join(", ", permissionCodes.Except(permissions.Select(p => p.Code)))}", "permissionCodes");
            }

            return MainThreadDispatcher.Execute(() =>
                {
                    // The API check mode is translated to the host's enum before the popup is
                    // shown on the main thread.
                    var user = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermissions(
                        permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType(), cancelBtnText);
                    return user == null
                        ? null
                        : new Projector().CreateFrom(user.User);
                });
        }

        /// <inheritdoc />
        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // An empty list returns -1 at once, with no popup.
            if (input.Count == 0)
            {
                return -1;
            }

            // An out-of-range index just means no preselection. For example, index 5 with three
            // items passes null as the selected item instead of throwing.
            var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count
                ? null
                : input[selectedItemindex];

            // The popup works with the strings themselves, and the button width enum is passed to
            // the host as its integer value.
            var res = MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowPluginChooserPopup(input, title, selectedItem, (int) buttonWidth, closeBtnText));
            // A null string from the host maps to -1, the same value used for an empty list.
            if (res == null)
            {
                return -1;
            }

            // The position comes from IndexOf, so duplicates map to their first occurrence: in
            // ["a","b","a"], choosing the last "a" returns 0.
            return input.IndexOf(res);
        }

        /// <inheritdoc />
        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(
            string title,
            string text,
            int minimalQuantity,
            int maximalQuantity,
            IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items,
            string okBtnText,
            string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Checks run in order and the first failure throws, so title problems are reported
            // before quantity or item problems.
            if (string.IsNullOrWhiteSpace(title))
            {
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
            }

            if (title.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");
            }

            if (text != null && text.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");
            }

            // Both bounds must lie in 0..1000 and satisfy min <= max; for example, (5, 3) passes
            // the range checks but fails the comparison below.
            if (minimalQuantity < 0 || minimalQuantity > 1000)
            {
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
            }

            if (maximalQuantity < 0 || maximalQuantity > 1000)
            {
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
            }

            if (minimalQuantity > maximalQuantity)
            {
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // An empty item collection returns null without a popup. A null collection throws
            // instead, because it is checked just above.
            if (items.Count == 0)
            {
                return null;
            }

            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.name))
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.name, "Item name cannot be null or empty.");
                }

                if (item.name.Length > 255)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.name, $"Item name length must be less or equal to {255}.");
                }

                // Item bounds are checked against 0 and the overall maximalQuantity, not the
                // overall minimum. With overall 2..10, an item of (1, 5) is accepted.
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

            // The items are passed to the host unchanged, and the host's collection is returned as
            // is.
            return MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items, okBtnText, cancelBtnText));
        }

        /// <inheritdoc />
        IInputDialogResult IViewManager.ShowExtendedInputDialog(
            string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // Maps each enabled input tab to its title. Tabs are added in this order: numeric (if
            // any), barcode, phone.
            var inputTypeHints = new Dictionary<InputTypes, string>();

            // Decimal opens a Number tab and Cost a Cost tab, both titled TabTitleNumericString.
            // Disabled, or any other value, adds no numeric tab.
            switch (settings.NumericInputMode)
            {
                case NumericInputMode.Decimal:
                    inputTypeHints.Add(InputTypes.Number, settings.TabTitleNumericString);
                    break;
                case NumericInputMode.Cost:
                    inputTypeHints.Add(InputTypes.Cost, settings.TabTitleNumericString);
                    break;
                case NumericInputMode.Disabled:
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

            // With no tabs, an enabled card slider is the only way the dialog can still be shown;
            // otherwise nothing is left to show and the call throws.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                {
                    // This falls back to the plain Card input dialog through the interface, which
                    // repeats the disposed/background checks. The hint and the caller's button
                    // texts are not forwarded.
                    return ((IViewManager)this).ShowInputDialog(title, InputDialogTypes.Card, null, null, null);
                }

                throw new ArgumentOutOfRangeException("settings", settings, "Some input types must be selected.");
            }

            // The API settings are also converted for the host through FromApi, and the host
            // result is mapped like any other input result.
            return ConvertToV10Preview1InputResult(
                MainThreadDispatcher.Execute(() =>
                ViewManagerForApi.Instance.ShowExtendedNumericInputPopup(
                    title,
                    hint,
                    inputTypeHints,
                    settings.EnableCardSlider,
                    settings.FromApi(),
                    okBtnText,
                    cancelBtnText))
            );
        }

        #endregion

        #region Реализация методов MainViewManager

        /// <inheritdoc />
        public void ShowOkPopup(string title, string message, string okBtnText = null)
        {
            // Void message boxes go through the Action overload of Show, which wraps them as
            // functions returning a placeholder value.
            Show(mb => mb.ShowOk(message, title, okBtn: okBtnText));
        }

        /// <inheritdoc />
        public void ShowClosePopup(string title, string message, string closeBtnText = null)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.Close, closeBtn: closeBtnText));
        }

        /// <inheritdoc />
        public void ShowErrorPopup(string message, string closeBtnText = null)
        {
            Show(mb => mb.ShowError(message, closeBtnText));
        }

        /// <inheritdoc />
        public bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null)
        {
            return Show(mb => mb.ShowYesNo(message, title, yesBtnText, noBtnText));
        }

        /// <inheritdoc />
        public bool ShowOkCancelPopup(string title, string message, string okBtnText = null, string cancelBtnText = null)
        {
            // Only Ok gives true; every other DialogResult gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel, okBtn: okBtnText, cancelBtn: cancelBtnText)) == DialogResult.Ok;
        }

        /// <inheritdoc />
        public bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null)
        {
            // Only Retry gives true; any other result gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel, cancelBtn: cancelBtnText, retryBtn: retryBtnText)) == DialogResult.Retry;
        }

        /// <inheritdoc />
        public bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null)
        {
            // Three-way mapping: Yes is true, No is false, and any other result (e.g. Cancel) is
            // null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel, cancelBtn: cancelBtnText, yesBtn: yesBtnText, noBtn: noBtnText)))
            {
                case DialogResult.Yes:
                    return true;
                case DialogResult.No:
                    return false;
                default:
                    return null;
            }
        }

        /// <inheritdoc />
        public bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null, string ignoreBtnText = null, string cancelBtnText = null)
        {
            // Retry is true, Ignore is false, and any other result is null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel, cancelBtn: cancelBtnText, retryBtn: retryBtnText, ignoreBtn: ignoreBtnText)))
            {
                case DialogResult.Retry:
                    return true;
                case DialogResult.Ignore:
                    return false;
                default:
                    return null;
            }

        }

        /// <inheritdoc />
        public string ShowKeyboard(
            string title,
            string initialText = "",
            bool isMultiline = true,
            int maxLength = Int32.MaxValue,
            bool capitalize = false,
            bool isPassword = false,
            string okBtnText = null,
            string cancelBtnText = null)
        {
            // The host method takes isMultiline before initialText, so the arguments are reordered
            // here; keep that order if the signature changes.
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword, okBtnText, cancelBtnText));
        }

        /// <inheritdoc />
        public IInputDialogResult ShowExtendedKeyboardDialog(
            string title,
            string initialText = "",
            bool isMultiline = true,
            int maxLength = Int32.MaxValue,
            bool capitalize = false,
            bool isPassword = false,
            bool enableCardSlider = false,
            bool enableBarcode = false,
            string okBtnText = null,
            string cancelBtnText = null)
        {
            // The arguments are reordered the same way as in ShowKeyboard, and the host's
            // IInputResult is converted to the API result type.
            return ConvertToV10Preview1InputResult(
                Show(mb => mb.ShowExtendedKeyboardDialog(
                    title,
                    isMultiline,
                    initialText,
                    maxLength,
                    capitalize,
                    isPassword,
                    enableCardSlider,
                    enableBarcode,
                    okBtnText,
                    cancelBtnText))
            );
        }

        /// <inheritdoc />
        public DateTime? ShowDateNumpadPopup(
            DateTime selectedDate,
            string title,
            string okBtnText = null,
            string cancelBtnText = null)
        {
            // The host's nullable date is returned unchanged.
            return Show(mb => mb.ShowDateNumpadPopup(selectedDate, title, okBtnText, cancelBtnText));
        }

        /// <inheritdoc />
        public DateTime? ShowCalendarPopup(
            DateTime selectedDate,
            string title,
            DateTime minDate,
            DateTime maxDate,
            string okBtnText = null,
            string cancelBtnText = null)
        {
            return Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        /// <inheritdoc />
        public DateTime? ShowDateTimePopup(
            DateTime selectedDate,
            string title,
            DateTime minDate,
            DateTime maxDate,
            string okBtnText = null,
            string cancelBtnText = null)
        {
            return Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        /// <inheritdoc />
        public void ChangeProgressBarMessage(string message)
        {
            // The null check comes before the disposed check, so a null message throws
            // ArgumentNullException even after disposal.
            if (message == null)
                throw new ArgumentNullException("message");

            CheckNotDisposed();
            // Unlike the dialogs, this call does not reject background mode. There the delegate is
            // null and the call is a silent no-op.
            changeProgressBarMessage?.Invoke(message);
        }

        /// <inheritdoc />
        public void NavigateToOrderAfterOperation(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder apiOrder)
        {
            // Every check must pass before anything is stored: argument, disposal, capability,
            // session user, order existence, non-delivery order, open status and access
            // permissions.
            if (apiOrder == null)
            {
                throw new ArgumentNullException(nameof(apiOrder));
            }

            CheckNotDisposed();

            if (!CanNavigateAfterOperation)
            {
                throw new InvalidOperationException("Navigation after operation not supported.");
            }

            // Null when there is no active session or that session has no user; either case throws
            // below.
            var currentUser = ServiceFactory.Instance.CurrentUser.ActiveSession?.User;
            if (currentUser == null)
            {
                throw new InvalidOperationException("Current logged user must be not null.");
            }

            // Looks up the host order entity by the API order's Id. A missing order is reported
            // with the API IOrder type, not the host entity type.
            var order = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(apiOrder.Id);
            if (order == null)
            {
                throw new EntityNotFoundException(apiOrder.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder));
            }

            // Delivery orders are rejected even when they exist.
            if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity)
            {
                throw new ConstraintViolationException("Navigation to delivery order is not supported.");
            }

            // Status and permission checks against the current user run only after the order is
            // found. The screen below is stored only if neither call throws.
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, currentUser);

            // Only records the target screen; no navigation happens in this method.
            ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(order);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared path for the message-box methods: both guards run on the calling thread, while
        /// the API message box is fetched and used inside the lambda on the main thread.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBoxBase, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();

            return MainThreadDispatcher.Execute(() => func(ViewManagerForApi.Instance.MessageBoxForApi));
        }

        /// <summary>
        /// Adapts void actions to the generic overload by returning Unit.Default as a throwaway
        /// value, so the same guards and dispatch apply.
        /// </summary>
        private void Show(Action<IMessageBoxBase> action)
        {
            Show(mb =>
            {
                action(mb);
                return System.Reactive.Unit.Default;
            });
        }

        #endregion

        /// <summary>
        /// The dialog's result as the plug-in sees it: a number, a card, or the entered text (text,
        /// phone and barcode tabs: the preview's API has one text result, as V10's); nothing (cancelled) or an
        /// unknown result is null.
        /// </summary>
        private static IInputDialogResult ConvertToV10Preview1InputResult(IInputResult result)
        {
            // Type patterns are tried in order. A null result matches none of them and falls to
            // the default branch, and so does any unhandled result type.
            switch (result)
            {
                case NumberInputResult number:
                    return new NumberInputDialogResult(number.Number);
                case CardInputResult card:
                    return card.ToApi();
                case StringInputResult text:
                    return new StringInputDialogResult(text.Result);
                case PhoneInputResult phone:
                    return new StringInputDialogResult(phone.PhoneNumber);
                case BarcodeInputResult barcode:
                    return new StringInputDialogResult(barcode.Barcode);
                default:
                    return null;
            }
        }
    }
}
