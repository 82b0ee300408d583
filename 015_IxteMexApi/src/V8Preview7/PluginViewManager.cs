/*
 * Exposes dialogs, popups and progress updates to plugins, and lets a plugin choose an order to
 * open once its operation ends. Dialog calls first check that the instance is not disposed and not
 * running as a background operation, then validate arguments. They then run the popup on the UI
 * thread through UiDispatcher.Execute against Controller.ViewManager or its MessageBox, converting
 * results to API types. The constructor fixes background mode: a null progress callback makes the
 * instance background, which blocks every dialog. NavigateToOrderAfterOperation only records a
 * target screen in ScreenToNavigateAfterOperation, for the caller to read after the operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.ServiceModel;
using log4net;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V8Preview7.CommonExtensions;
using IxteMex.Api.V8Preview7.Data;
using IxteMex.Api.V8Preview7.Editors;
using IxteMex.Api.V8Preview7.Extensions;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.PresentationInterfaces;
using IxteMex.Controllers;
using IxteMex.Controllers.Core;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IUser = IxteMex.Api.Data.Security.IUser;
using IViewManager = IxteMex.Api.UI.IViewManager;

namespace IxteMex.Api.V8Preview7
{
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// Progress callback passed to the public constructor; null there marks the instance as
        /// background, and a null value makes ChangeProgressBarMessage do nothing.
        /// </summary>
        private readonly Action<string> changeProgressBarMessage;

        /// <summary>
        /// When true, every dialog method throws InvalidOperationException through
        /// CheckNotBackground; progress updates and navigation requests stay allowed.
        /// </summary>
        private bool IsBackground
        {
            get;
        }

        /// <summary>
        /// Computed once in the constructor; it stays false for the parameterless constructor,
        /// since it is never assigned there.
        /// </summary>
        private bool CanNavigateAfterOperation
        {
            get;
        }

        /// <summary>
        /// Null until NavigateToOrderAfterOperation succeeds; a later successful call replaces the
        /// earlier target.
        /// </summary>
        internal IScreenToNavigate ScreenToNavigateAfterOperation
        {
            get;
            private set;
        }

        /// <summary>
        /// IViewManager без параметров меняет старое поведение, тк раньше значения по умолчанию настраивались только для MVVM, а тут создаётся новый плагиновый, который
        /// используется и там, и там. Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136
        /// </summary>
        [Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
        public static PluginViewManager CreateInObsoleteWay()
        {
            // The resulting instance has no progress callback yet is not background, so dialogs
            // work, progress messages are dropped and navigation is refused.
            return new PluginViewManager();
        }

        private PluginViewManager()
        {
            // Set explicitly because here, unlike the public constructor, a missing callback does
            // not mean background.
            IsBackground = false;
        }

        public PluginViewManager(Action<string> changeProgressBarMessage, bool canNavigateAfterOperation = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            // A null callback, for example from a service-side operation, gives IsBackground true
            // and forbids all dialogs.
            IsBackground = changeProgressBarMessage == null;
            // The non-short-circuit & gives the same result as && for bools: callback present with
            // flag true gives true, while a null callback with flag true gives false.
            CanNavigateAfterOperation = !IsBackground & canNavigateAfterOperation;
        }

        private void CheckNotDisposed()
        {
            // Dialog methods call this before anything else, so a disposed manager fails with
            // ObjectDisposedException before argument validation.
            if (Disposed)
                throw new ObjectDisposedException("PluginViewManager");
        }

        private void CheckNotBackground()
        {
            if (IsBackground)
                throw new InvalidOperationException("It is background operation.");
        }

        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Only Card, Number or their combined flag value pass; any other value is rejected
            // before any UI is shown.
            if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.Card | InputDialogTypes.Number))
                throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");

            // The popup runs on the UI thread, and its internal result is converted to the API
            // IInputDialogResult.
            return ConvertToV8Preview7InputResult(UiDispatcher.Execute(() => MessageBox.ShowInput(title, type.ToBrarovoType(), initialValue, okBtnText, cancelBtnText)));
        }

        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));

            // Codes must match a Permission.VALUES code exactly; an unknown code throws
            // ArgumentException rather than showing a popup.
            var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);

            if (permission == null)
                throw new ArgumentException($"Permission \"{permissionCode}\" not found.");

            return UiDispatcher.Execute(() =>
            {
                // A null result from the permission popup is returned as a null user; otherwise
                // the authorised user is projected into the API IUser.
                var authData = Controller.ViewManager.MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway, false, cancelBtnText);

                return authData == null ? null : new Projector().CreateFrom(authData.User);
            });
        }

        IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCodes == null)
                throw new ArgumentNullException(nameof(permissionCodes));
            if (permissionCodes.Length == 0)
                throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

            // Duplicates are removed first, otherwise ["A","A"] would find one permission and the
            // length check below would report a missing code that exists.
            permissionCodes = permissionCodes.Distinct().ToArray();
            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();

            // Example: codes ["A","X"] where only A exists give 1 permission for 2 codes, and the
            // message lists "X".
            if (permissions.Length < permissionCodes.Length)
                throw new ArgumentException($"Permissions not found: {permissionCodes.Except(permissions.Select(p => p.Code)).Join(", ")}", nameof(permissionCodes));

            return UiDispatcher.Execute(() =>
            {
                // Several permissions are checked in one popup, with checkMode converted to its
                // internal equivalent.
                var authData = Controller.ViewManager.MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType(), cancelBtnText);

                return authData == null ? null : new Projector().CreateFrom(authData.User);
            });
        }

        public void ShowOkPopup(string title, string message, string okBtnText = null)
        {
            // The shared Show helper performs the disposed and background checks and marshals the
            // call to the UI thread.
            Show(mb => mb.ShowOk(message, title, okBtnText: okBtnText));
        }

        public void ShowClosePopup(string title, string message, string closeBtnText = null)
        {
            Show(mb => mb.Show(message, title, Front.Common.MessageBox.MessageBoxButtons.Close, closeBtnText: closeBtnText));
        }

        public void ShowErrorPopup(string message, string closeBtnText = null)
        {
            Show(mb => mb.ShowError(message, closeBtnText));
        }

        public bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null)
        {
            return Show(mb => mb.ShowYesNo(message, title, yesBtnText, noBtnText));
        }

        public bool ShowOkCancelPopup(string title, string message, string okBtnText = null, string cancelBtnText = null)
        {
            // Any result other than OK, such as Cancel, maps to false.
            return Show(mb => mb.Show(message, title, Front.Common.MessageBox.MessageBoxButtons.OKCancel, okBtnText: okBtnText, cancelBtnText: cancelBtnText)) == DialogResult.OK;
        }

        public bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.Show(message, title, Front.Common.MessageBox.MessageBoxButtons.RetryCancel, retryBtnText: retryBtnText, cancelBtnText: cancelBtnText)) == DialogResult.Retry;
        }

        public bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null)
        {
            // Yes maps to true and No to false; Cancel or any other result maps to null.
            switch (Show(mb => mb.Show(message, title, Front.Common.MessageBox.MessageBoxButtons.YesNoCancel, yesBtnText: yesBtnText, noBtnText: noBtnText, cancelBtnText: cancelBtnText)))
            {
                case DialogResult.Yes:
                    return true;
                case DialogResult.No:
                    return false;
                default:
                    return null;
            }
        }

        public bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null, string ignoreBtnText = null, string cancelBtnText = null)
        {
            // Uses the AbortRetryIgnore button set with a cancel text; Retry gives true, Ignore
            // gives false, anything else gives null.
            switch (Show(mb => mb.Show(message, title, Front.Common.MessageBox.MessageBoxButtons.AbortRetryIgnore, retryBtnText: retryBtnText, ignoreBtnText: ignoreBtnText, cancelBtnText: cancelBtnText)))
            {
                case DialogResult.Retry:
                    return true;
                case DialogResult.Ignore:
                    return false;
                default:
                    return null;
            }
        }

        int IViewManager.ShowChooserPopup(string title, [NotNull] IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (input == null) throw new ArgumentNullException(nameof(input));

            // An empty list returns -1 without showing a popup.
            if (input.Count == 0)
                return -1;

            // An out-of-range index, for example 5 for three items or -1, means no preselected
            // item instead of an exception.
            var selectedItem = selectedItemindex >= input.Count || selectedItemindex < 0 ? null : input[selectedItemindex];
            var result = UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int) buttonWidth, closeBtnText));
            // The popup returns the chosen string, which IndexOf maps back, so with duplicate
            // strings the first matching index is returned; no choice gives -1.
            return result == null ? -1 : input.IndexOf(result);
        }

        /// <summary>
        /// Показывает диалог со списком элементов input. На каждом элементе свои кнопки плюом и минусом.
        /// </summary>
        /// <param name="title">Заголовок диалога выбора количества</param>
        /// <param name="text">Текст диалога выбора количества</param>
        /// <param name="minimalQuantity">Минимальное количество элементов, которое может выбрать пользователь</param>
        /// <param name="maximalQuantity">Максимальное количество элементов, которое может выбрать пользователь</param>
        /// <param name="items">
        /// Параметры для выбора количества каждого элемента. Элементы кортежа:
        /// 1 - Имя элемента;
        /// 2 - Выбранное количество элемента;
        /// 3 - Минимальное количество элемента;
        /// 4 - Максимальное количество элемента.
        /// </param>
        /// <param name="okBtnText">Если параметр равен <c>null</c>, будет использоваться значение по умолчанию ("Ок").</param>
        /// <param name="cancelBtnText">Если параметр равен <c>null</c>, будет использоваться значение по умолчанию ("Отмена")</param>
        /// <returns>Возвращает новые значения выбранного количества элементов. Если пользователь отменил диалог, будет возвращено null.</returns>
        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, [CanBeNull] string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string itemName, int quantity, int minQuantity, int maxQuantity)> items, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Limits enforced below: title non-blank and at most 255 chars, text null or at most
            // 255, overall quantities within 0..1000 with minimum not above maximum.
            if (string.IsNullOrWhiteSpace(title))
                throw new ArgumentOutOfRangeException(nameof(title), title, $"Title cannot be null or empty.");
            if (title.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");

            if (text != null && text.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");

            if (minimalQuantity < 0 || minimalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
            if (maximalQuantity < 0 || maximalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
            if (minimalQuantity > maximalQuantity)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

            if (items == null)
                throw new ArgumentNullException(nameof(items));
            // An empty item list returns null without a popup, the same value a cancelled dialog
            // yields.
            if (items.Count == 0)
                return null;

            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.itemName))
                    throw new ArgumentOutOfRangeException(nameof(items), item.itemName, $"Item name cannot be null or empty.");
                if (item.itemName.Length > 255)
                    throw new ArgumentOutOfRangeException(nameof(items), item.itemName, $"Item name length must be less or equal to {255}.");

                // Item bounds are checked against the overall maximalQuantity, not 1000: with
                // maximalQuantity 10 an item maxQuantity of 11 is rejected; the item's current
                // quantity is not validated here.
                if (item.minQuantity < 0 || item.minQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.minQuantity, $"Minimal quantity value of item '{item.itemName}' must be >= 0 and <= {maximalQuantity}.");
                if (item.maxQuantity < 0 || item.maxQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.maxQuantity, $"Maximal quantity value of item '{item.itemName}' must be >= 0 and <= {maximalQuantity}.");
                if (item.minQuantity > item.maxQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.minQuantity, $"Minimal quantity value of item '{item.itemName}' must be <= {item.maxQuantity}.");
            }

            return UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items, okBtnText, cancelBtnText));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // Maps each enabled input type to its tab title, added in the order numeric, barcode,
            // phone.
            var inputTypeHints = new Dictionary<InputTypes, string>();
            // Any other NumericInputMode value adds no numeric tab.
            switch (settings.NumericInputMode)
            {
                case NumericInputMode.SpinnersWithPoint:
                    inputTypeHints.Add(InputTypes.Numeric, settings.TabTitleNumericString);
                    break;
                case NumericInputMode.KeyboardAndNumpad:
                    inputTypeHints.Add(InputTypes.InputWithNumpad, settings.TabTitleNumericString);
                    break;
            }
            if (settings.EnableBarcode)
                inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
            if (settings.EnablePhone)
                inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);

            // With no tab at all, an enabled card slider falls back to the plain card input
            // dialog, dropping hint, settings and button texts; with nothing enabled the call
            // throws.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                    return ((IViewManager) this).ShowInputDialog(title, InputDialogTypes.Card, null, null, null);
                throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
            }

            // Settings are converted with FromApi, and the internal result is turned into the API
            // result type.
            return ConvertToV8Preview7InputResult(UiDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider, settings.FromApi(), okBtnText, cancelBtnText)));
        }

        public string ShowKeyboard([NotNull] string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword, okBtnText, cancelBtnText));
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false,
            bool enableCardSlider = false, bool enableBarcode = false, string okBtnText = null, string cancelBtnText = null)
        {
            return ConvertToV8Preview7InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode, okBtnText, cancelBtnText)));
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
        /// Common path for MessageBox popups: state checks first, then the call runs on the UI
        /// thread with the current MessageBox.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBox, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();
            return UiDispatcher.Execute(() => func(Controller.ViewManager.MessageBox));
        }

        private void Show(Action<IMessageBox> action)
        {
            // Wraps the action in a function returning Unit.Default so void popups reuse the
            // generic path and its checks.
            Show(mb =>
            {
                action(mb);
                return Unit.Default;
            });
        }

        public void ChangeProgressBarMessage(string message)
        {
            // The null check comes before the disposed check, so a null message gives
            // ArgumentNullException even after disposal.
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            CheckNotDisposed();

            // The background check is deliberately absent here; a background or
            // parameterless-built instance has no callback, so the call does nothing.
            changeProgressBarMessage?.Invoke(message);
        }

        public void NavigateToOrderAfterOperation(IOrder apiOrder)
        {
            if (apiOrder == null)
                throw new ArgumentNullException(nameof(apiOrder));

            CheckNotDisposed();

            if (!CanNavigateAfterOperation)
                throw new InvalidOperationException("Navigation after operation not supported.");

            // Navigation needs an active session user, which is later used for the order access
            // check.
            var currentLoggedUser = ServiceFactory.Instance.Users.ActiveSession?.User;
            if (currentLoggedUser == null)
                throw new InvalidOperationException("Current logged user must be not null.");

            // The order is looked up by the API order's Id; a missing entity throws
            // EntityNotFoundException.
            var order = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(apiOrder.Id);
            if (order == null)
                throw new EntityNotFoundException(apiOrder.Id, typeof(IOrder));

            // Delivery orders are refused before the status and permission checks run.
            if (order is IDeliveryOrderEntity)
            {
                throw new ConstraintViolationException("Navigation to delivery order is not supported.");
            }

            // The target screen is stored only after both checks return, so an exception from
            // either leaves the previous target unchanged.
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, currentLoggedUser);

            // Only records the target; the actual navigation is done by whoever reads
            // ScreenToNavigateAfterOperation after the operation.
            ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(order);
        }
    }
}
