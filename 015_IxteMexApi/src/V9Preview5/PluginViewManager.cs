/*
 * Adapts a plugin-facing view interface onto the host application's view manager. Each dialog
 * method first rejects use after disposal and, for interactive popups, use in a background
 * operation. It then validates its arguments, runs the host UI call through the dispatcher
 * resolved from the DI container, and converts results back to API types where needed. Background
 * mode is fixed at construction by whether a progress-message callback was supplied, and that same
 * choice gates whether navigation after the operation may be requested. Message-box popups share
 * the private Show helpers, which bundle both checks with the dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V7;
using IxteMex.Api.V9Preview5.Data;
using IxteMex.Api.V9Preview5.Editors;
using IxteMex.Api.V9Preview5.Extensions;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using Controller = IxteMex.Controllers.Core.Controller;
using DialogResult = IxteMex.Common.MessageBox.DialogResult;
using MessageBoxButtons = IxteMex.Common.MessageBox.MessageBoxButtons;
using ModelInputTypes = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.InputTypes;

namespace IxteMex.Api.V9Preview5
{
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// Upper bound on the length of the quantity-changer title, its optional text and each item
        /// name; longer strings are rejected rather than truncated.
        /// </summary>
        private const int ChooserItemMaxLength = 255;
        /// <summary>
        /// Inclusive ceiling for the overall minimal and maximal quantities of the quantity
        /// changer; per-item limits are bounded by the chosen maximal quantity, not by this value.
        /// </summary>
        private const int QuantityChangerMaxAvailableValue = 1000;

        /// <summary>
        /// Resolved from the DI container on every access, so each UI call looks the dispatcher up
        /// again instead of caching it.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher =>
            DiHelper.Container.Resolve<IMainThreadDispatcher>();

        /// <summary>
        /// True when no progress-message callback was given; interactive dialogs then throw through
        /// CheckNotBackground.
        /// </summary>
        private bool IsBackground { get; }
        private bool CanNavigateAfterOperation { get; }

        /// <summary>
        /// Set only by NavigateToOrderAfterOperation once all of its checks pass; stays null
        /// otherwise.
        /// </summary>
        internal IScreenToNavigate? ScreenToNavigateAfterOperation { get; private set; }

        public PluginViewManager(Action<string> changeProgressBarMessage, bool canNavigateAfterOperation = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            // A null callback marks the operation as background, and navigation is allowed only
            // for non-background instances, so passing null with canNavigateAfterOperation true
            // still yields CanNavigateAfterOperation false.
            IsBackground = changeProgressBarMessage == null;
            CanNavigateAfterOperation = !IsBackground && canNavigateAfterOperation;
        }

        private void CheckNotDisposed()
        {
            // Checked before any UI work so a disposed manager fails with ObjectDisposedException
            // instead of opening a dialog.
            if (Disposed)
                throw new ObjectDisposedException(nameof(PluginViewManager));
        }

        private void CheckNotBackground()
        {
            if (IsBackground)
                throw new InvalidOperationException($"It is background operation.");
        }

        IInputDialogResult IViewManager.ShowInputDialog(
            string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            // Only these three types pass; the value is then cast directly to the host input type,
            // and an enum cast maps by underlying numeric value.
            if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.NumberOrCard))
                throw new ArgumentOutOfRangeException(
                    nameof(type), type, $"Type must be {nameof(InputDialogTypes)}.{nameof(InputDialogTypes.Card)} or {nameof(InputDialogTypes)}.{nameof(InputDialogTypes.Number)}");

            // The host dialog runs inside the dispatcher, and its result is converted to the
            // V9Preview5 result type on the way back.
            return ConvertToV9Preview5InputResult(MainThreadDispatcher.Execute(() =>
                Controller.ViewManager.ShowInputDialog(title, (Common.Ui.MvcFramework.ModelInterfaces.InputTypes)type, initialValue, okBtnText, cancelBtnText)));
        }

        IUser? IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCode == null) throw new ArgumentNullException(nameof(permissionCode));
            // The code is matched by exact string equality, so an unknown code throws before any
            // popup is shown.
            var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null) throw new ArgumentException($"Permission \"{permissionCode}\" not found.");

            return MainThreadDispatcher.Execute(() =>
            {
                var result = Controller.ViewManager.MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway, cancelBtnText: cancelBtnText);
                // A null popup result maps to a null IUser; otherwise the host user is projected
                // to the API user type.
                if (result == null) return null;

                var user = result.User;

                return new Projector().CreateFrom(user);
            });
        }

        IUser? IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCodes == null) throw new ArgumentNullException(nameof(permissionCodes));
            if (permissionCodes.Length == 0) throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));
            // Duplicates are removed first so the count comparison below is not skewed:
            // ["A","A","B"] becomes ["A","B"], and if only A exists, 1 < 2 and the message lists
            // B.
            permissionCodes = permissionCodes.Distinct().ToArray();

            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            if (permissions.Length < permissionCodes.Length)
                throw new ArgumentException($"Permissions not found: {permissionCodes.Except(permissions.Select(p => p.Code)).Join(", ")}", nameof(permissionCodes));

            return MainThreadDispatcher.Execute(() =>
            {
                // checkMode is translated to the host enum, and the popup receives every matched
                // permission at once.
                var result = Controller.ViewManager.MessageBox.ShowCheckPermissions(
                    permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType(), cancelBtnText);
                if (result == null) return null;

                var user = result.User;

                return new Projector().CreateFrom(user);
            });
        }
        
        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            if (input == null) throw new ArgumentNullException(nameof(input));
            // An empty list returns -1 without showing anything, which is the same value used when
            // the popup returns no selection.
            if (input.Count == 0) return -1;
            // An out-of-range index, negative or too large, means no preselected item rather than
            // an error.
            var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count ? null : input[selectedItemindex];
            var result = MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth, closeBtnText));
            if (result == null)
                return -1;
            // The popup returns the chosen string, and IndexOf maps it back to the first equal
            // entry; with ["a","b","a"], choosing the last "a" still returns 0.
            return input.IndexOf(result);
        }

        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(
            string title, string? text, int minimalQuantity,
            int maximalQuantity, IReadOnlyCollection<(string Name, int Quantity, int MinQuantity, int MaxQuantity)> items,
            string? okBtnText, string? cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Checks run in order and the first failing one throws, so a bad title is reported
            // even when the items are also invalid.
            if (string.IsNullOrWhiteSpace(title))
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");

            if (title.Length > ChooserItemMaxLength)
                throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {ChooserItemMaxLength}.");

            if (text != null && text.Length > ChooserItemMaxLength)
                throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {ChooserItemMaxLength}.");

            if (minimalQuantity < 0 || minimalQuantity > QuantityChangerMaxAvailableValue)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {QuantityChangerMaxAvailableValue}.");

            if (maximalQuantity < 0 || maximalQuantity > QuantityChangerMaxAvailableValue)
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {QuantityChangerMaxAvailableValue}.");

            // Equal bounds are accepted: min 5 with max 5 passes, while min 6 with max 5 throws.
            if (minimalQuantity > maximalQuantity)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

            if (items == null)
                throw new ArgumentNullException(nameof(items));

            // No items means no popup and a null result; the scalar arguments above have already
            // been validated by this point.
            if (items.Count == 0)
                return null;

            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.Name))
                    throw new ArgumentOutOfRangeException(nameof(items), item.Name, $"Item name cannot be null or empty.");

                if (item.Name.Length > ChooserItemMaxLength)
                    throw new ArgumentOutOfRangeException(nameof(items), item.Name, $"Item name length must be less or equal to {ChooserItemMaxLength}.");

                // Each item's limits must lie within 0..maximalQuantity: an item with MinQuantity
                // 2 and MaxQuantity 8 is valid for maximalQuantity 10 but fails for 7.
                if (item.MinQuantity < 0 || item.MinQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.MinQuantity, $"Minimal quantity value of item '{item.Name}' must be >= 0 and <= {maximalQuantity}.");

                if (item.MaxQuantity < 0 || item.MaxQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.MaxQuantity, $"Maximal quantity value of item '{item.Name}' must be >= 0 and <= {maximalQuantity}.");

                if (item.MinQuantity > item.MaxQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.MinQuantity, $"Minimal quantity value of item '{item.Name}' must be <= {item.MaxQuantity}.");
            }

            // Items are passed to the host popup as given, after every one has passed validation.
            return MainThreadDispatcher.Execute(() =>
                Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items, okBtnText, cancelBtnText));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // Collects the tabs to show, keyed by host input type with the caller's tab title as
            // the value.
            var inputTypeHints = new Dictionary<ModelInputTypes, string>();
            // The switch adds at most one numeric tab; any mode other than Integer or Decimal adds
            // none.
            switch (settings.NumericInputMode)
            {
                case NumericInputMode.Integer:
                    inputTypeHints.Add(ModelInputTypes.Numeric, settings.TabTitleNumericString);
                    break;
                case NumericInputMode.Decimal:
                    inputTypeHints.Add(ModelInputTypes.DecimalNumeric, settings.TabTitleNumericString);
                    break;
            }

            if (settings.EnableBarcode)
                inputTypeHints.Add(ModelInputTypes.Barcode, settings.TabTitleBarcode);
            if (settings.EnablePhone)
                inputTypeHints.Add(ModelInputTypes.Phone, settings.TabTitlePhone);

            // With no tabs, an enabled card slider alone falls back to the plain input dialog
            // called with only the title; with nothing enabled, the settings are rejected.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                    return ((IViewManager)this).ShowInputDialog(title);
                throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");

            }
            // Settings are converted with FromApi and passed alongside the tab map and the
            // card-slider flag.
            return ConvertToV9Preview5InputResult(MainThreadDispatcher.Execute(() =>
                Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider,
                    settings.FromApi(), okBtnText, cancelBtnText)));
        }

        /// <summary>
        /// Every public popup from here on goes through Show, so all of them share the disposed and
        /// background checks and run through the dispatcher.
        /// </summary>
        public void ShowOkPopup(string title, string? message, string? okBtnText = null)
            => Show(mb => mb.ShowOk(message, title, okBtnText: okBtnText));

        public void ShowClosePopup(string title, string? message, string? closeBtnText = null)
            => Show(mb => mb.Show(message: message, caption: title, button: MessageBoxButtons.OK, closeBtnText: closeBtnText));

        public void ShowErrorPopup(string? message, string? closeBtnText = null)
            => Show(mb => mb.ShowError(message, closeBtnText));

        public bool ShowYesNoPopup(string title, string? message, string? yesBtnText = null, string? noBtnText = null)
            => Show(mb => mb.ShowYesNo(message, title, yesBtnText, noBtnText));
        
        /// <summary>
        /// Only DialogResult.Ok gives true; any other result gives false.
        /// </summary>
        public bool ShowOkCancelPopup(string title, string? message, string? okBtnText = null, string? cancelBtnText = null)
            => Show(mb => mb.Show(message, title, MessageBoxButtons.OKCancel,
                okBtnText: okBtnText, cancelBtnText: cancelBtnText)) == DialogResult.Ok;

        /// <summary>
        /// Only DialogResult.Retry gives true; any other result gives false.
        /// </summary>
        public bool ShowRetryCancelPopup(string title, string? message, string? retryBtnText = null, string? cancelBtnText = null)
            => Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel,
                retryBtnText: retryBtnText, cancelBtnText: cancelBtnText)) == DialogResult.Retry;

        public bool? ShowYesNoCancelPopup(string title, string? message, string? yesBtnText = null, string? noBtnText = null, string? cancelBtnText = null)
        {
            // Maps the three-way result to a nullable bool: Yes gives true, No gives false, and
            // anything else gives null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel,
                yesBtnText: yesBtnText, noBtnText: noBtnText, cancelBtnText: cancelBtnText)))
            {
                case DialogResult.Yes:
                    return true;
                case DialogResult.No:
                    return false;
                default:
                    return null; // Dialog canceled
            }
        }

        public bool? ShowRetryIgnoreCancelPopup(string title, string? message, string? retryBtnText = null, string? ignoreBtnText = null, string? cancelBtnText = null)
        {
            // The host box is given AbortRetryIgnore buttons; Retry maps to true, Ignore to false,
            // and any other result to null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.AbortRetryIgnore,
                retryBtnText: retryBtnText, ignoreBtnText: ignoreBtnText, cancelBtnText: cancelBtnText)))
            {
                case DialogResult.Retry:
                    return true;
                case DialogResult.Ignore:
                    return false;
                default:
                    return null; // Dialog canceled
            }
        }
        
        /// <summary>
        /// Arguments are reordered for the host call, which takes isMultiline before initialText.
        /// </summary>
        public string? ShowKeyboard(string? title, string? initialText = "", bool isMultiline = true,
            int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, string? okBtnText = null, string? cancelBtnText = null)
            => Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword, okBtnText, cancelBtnText));

        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string? initialText = "", bool isMultiline = true,
            int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false,
            string? okBtnText = null, string? cancelBtnText = null)
            => ConvertToV9Preview5InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword,
                enableCardSlider, enableBarcode, okBtnText, cancelBtnText)));

        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string? title, string? okBtnText = null, string? cancelBtnText = null)
            => Show(mb => mb.ShowDateNumpadPopup(selectedDate, title, okBtnText, cancelBtnText)); 

        public DateTime? ShowCalendarPopup(DateTime selectedDate, string? title, DateTime minDate, DateTime maxDate, string? okBtnText = null, string? cancelBtnText = null)
            => Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));

        public DateTime? ShowDateTimePopup(DateTime selectedDate, string? title, DateTime minDate, DateTime maxDate, string? okBtnText = null, string? cancelBtnText = null)
            => Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        
        public void ChangeProgressBarMessage(string message)
        {
            // The null check runs before the disposal check, so a null message throws
            // ArgumentNullException even on a disposed manager. In background mode there is no
            // callback, so the call does nothing, and it does not go through CheckNotBackground.
            if (message == null) throw new ArgumentNullException(nameof(message));
            CheckNotDisposed();
            changeProgressBarMessage?.Invoke(message);
        }

        public void NavigateToOrderAfterOperation(IOrder apiOrder)
        {
            if (apiOrder == null) throw new ArgumentNullException(nameof(apiOrder));

            CheckNotDisposed();

            // Refused for background instances and for instances built without
            // canNavigateAfterOperation.
            if (!CanNavigateAfterOperation)
                throw new InvalidOperationException("Navigation after operation not supported.");

            // An active session is required because its user is needed for the access check below.
            var currentLogonUser = ServiceFactory.Instance.Users.ActiveSession?.User ??
                                   throw new InvalidOperationException("Current logged user must be not null.");

            // Looks up the host order by the API order's id; a missing entity throws
            // EntityNotFoundException tagged with IOrder.
            var brarovoOrder = ServiceFactory.Instance.FrontEntities.TryGet<CashServer.Services.Data.Orders.IBaseOrderEntity>(apiOrder.Id) ??
                             throw new Exceptions.EntityNotFoundException(apiOrder.Id, typeof(IOrder));

            // Delivery orders are rejected before the status and permission checks run.
            if (brarovoOrder is CashServer.Services.Data.Deliveries.IDeliveryOrderEntity)
                throw new Api.Exceptions.ConstraintViolationException("Navigation to delivery order is not supported.");

            EditSessionWriter.CheckOrderStatusIsOpen(brarovoOrder.Status);
            EditSessionWriter.CheckOrderAccessPermissions(brarovoOrder, currentLogonUser);
            // Only records the target screen once the order is open and the user has access; no
            // navigation happens here.
            ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(brarovoOrder);
        }

        /// <summary>
        /// Common gate for message-box calls: both checks run, then the function is run through the
        /// dispatcher against the host message box, and its result is returned unchanged.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBox, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();
            return MainThreadDispatcher.Execute(() => func(Controller.ViewManager.MessageBox));
        }

        private void Show(Action<IMessageBox> action)
        {
            // Wraps the action to return Unit.Default so the void overload reuses the generic path
            // and its checks.
            Show(mb =>
            {
                action(mb);
                return Unit.Default;
            });
        }
    }
}
