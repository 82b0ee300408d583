/*
 * Bridges plugin UI requests to the host cash-register view layer. Each popup method checks that
 * the instance is not disposed and not in background mode, validates its arguments, runs the host
 * dialog on the UI thread through UiDispatcher.Execute against Controller.ViewManager or its
 * MessageBox, and converts the result into the plugin API's shape. Background mode is chosen at
 * construction: it holds exactly when no progress-bar callback is given, and in it every popup
 * throws. ChangeProgressBarMessage and NavigateToOrderAfterOperation need no UI thread. The latter
 * only records a target screen in ScreenToNavigateAfterOperation for the owner to read once the
 * plugin operation ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using ApiData = IxteMex.Api.Data;
using IUser = IxteMex.Api.Data.Security.IUser;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using Brarovo.Data;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework;
using Brarovo.Framework.Common;
using IxteMex.Api.V9Preview1.Data;
using IxteMex.Api.V9Preview1.Editors;
using IxteMex.Api.V9Preview1.Extensions;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Api.UI;

namespace IxteMex.Api.V9Preview1
{
    /// <summary>
    /// One instance serves one plugin operation; its mode flags are fixed in the constructor, and
    /// only ScreenToNavigateAfterOperation changes afterwards.
    /// </summary>
    internal sealed class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// Uses the private constructor, so popups are allowed, there is no progress callback and
        /// navigation after the operation stays off.
        /// </summary>
        [Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
        public static PluginViewManager CreateInObsoleteWay()
        {
            return new PluginViewManager();
        }

        /// <summary>
        /// Leaves the progress callback null yet marks the instance as foreground, which no public
        /// constructor call can produce.
        /// </summary>
        private PluginViewManager()
        {
            IsBackground = false;
        }

        /// <summary>
        /// Passing a null callback makes the instance background, and navigation is then forced
        /// off. For example, (callback, true) gives IsBackground false and
        /// CanNavigateAfterOperation true, while (null, true) gives IsBackground true and
        /// CanNavigateAfterOperation false.
        /// </summary>
        public PluginViewManager(System.Action<string> changeProgressBarMessage, bool canNavigateAfterOperation = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            IsBackground = changeProgressBarMessage == null;
            CanNavigateAfterOperation = !IsBackground && canNavigateAfterOperation;
        }

        /// <summary>
        /// Reads the Disposed flag inherited from the base class; every public entry point calls
        /// this first.
        /// </summary>
        private void CheckNotDisposed()
        {
            if(Disposed)
                throw new ObjectDisposedException("PluginViewManager");
        }

        /// <summary>
        /// Background operations have no visible window to own a dialog, so every popup path calls
        /// this guard.
        /// </summary>
        private void CheckNotBackground()
        {
            if(IsBackground)
                throw new InvalidOperationException("It is background operation.");
        }

        private bool IsBackground { get; }

        private bool CanNavigateAfterOperation { get; }

        /// <summary>
        /// Stays null until NavigateToOrderAfterOperation succeeds; a later successful call
        /// replaces the earlier screen.
        /// </summary>
        internal IScreenToNavigate ScreenToNavigateAfterOperation { get; private set; }

        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Number, Card and BarCode are accepted here; any other enum value throws before any
            // UI is shown.
            if(type.NotIn(InputDialogTypes.Number, InputDialogTypes.Card, InputDialogTypes.BarCode))
                throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");

            // The host returns its own result type, which is translated into the API's
            // IInputDialogResult.
            return ConvertToV9Preview1InputResult(
                UiDispatcher.Execute(() => Controller.ViewManager.ShowInputDialog(title, type, initialValue, okBtnText: okBtnText, cancelBtnText: cancelBtnText)));
        }

        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            if(permissionCode==null) throw new ArgumentNullException(nameof(permissionCode));

            // Looks the code up by exact string equality in the host's permission list and takes
            // the first match.
            Permission permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if(permission == null) throw new ArgumentException($"Permission \"{permissionCode}\" not found.");

            return UiDispatcher.Execute(() =>
            {
                IAuthData authData = Controller.ViewManager.MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway, cancelBtnText: cancelBtnText);
                // A null auth result, meaning no user was confirmed, becomes a null user;
                // otherwise the confirming user is projected into the API user type.
                return authData == null ? null : new Projector().CreateFrom(authData.User);
            });
        }

        IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if(permissionCodes == null) throw new ArgumentNullException(nameof(permissionCodes));
            if(permissionCodes.Length == 0) throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

            // Duplicates are removed before the count comparison below. For example, ["A", "A"]
            // with A existing becomes ["A"], matches one permission and passes; without Distinct,
            // 1 < 2 would report a missing permission.
            permissionCodes = permissionCodes.Distinct().ToArray();
            Permission[] permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            // Fewer matched permissions than distinct codes means some code is unknown; Except
            // lists exactly those codes in the message.
            if(permissions.Length < permissionCodes.Length)
                throw new ArgumentException($"Permissions not found: {permissionCodes.Except(permissions.Select(p => p.Code)).Join(", ")}", nameof(permissionCodes));

            return UiDispatcher.Execute(() =>
            {
                IAuthData authData = Controller.ViewManager.MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType(), cancelBtnText: cancelBtnText);
                return authData == null ? null : new Projector().CreateFrom(authData.User);
            });
        }

        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (input == null)
                throw new ArgumentNullException(nameof(input));

            // An empty list returns -1 at once without opening any popup.
            if (input.Count == 0)
                return -1;

            // An out-of-range index is not an error; it only means no item is preselected.
            var selectedItem = (selectedItemindex < 0 || selectedItemindex >= input.Count) ? null : input[selectedItemindex];

            // The host popup returns the chosen string itself, or null when closed without a
            // choice.
            var result =  UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input,title, selectedItem, (int)buttonWidth, closeBtnText));

            if (result == null)
                return -1;

            // The index is recovered by value, so with duplicate strings the first equal entry
            // wins. For example, in ["A", "B", "A"] choosing the last "A" returns 0.
            return input.IndexOf(result);
        }

        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string Name, int Quantity, int MinimalQuantity, int MaximalQuantity)> items, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Title is required and limited to 255 characters; text may be null but has the same
            // limit.
            if (string.IsNullOrWhiteSpace(title))
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
            if (title.Length > 255) 
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title length must be less or equal to 255.");

            if (text != null && text.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(text), text, "Text length must be less or equal to 255.");

            // Both overall bounds must lie in 0..1000, and the minimum may not exceed the maximum;
            // equal bounds such as 5..5 are allowed.
            if (minimalQuantity < 0 || minimalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, "Minimal quantity value must be >= 0 and <= 1000.");

            if (maximalQuantity < 0 || maximalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, "Maximal quantity value must be >= 0 and <= 1000.");

            if (minimalQuantity > maximalQuantity)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

            if(items == null)
                throw new ArgumentNullException(nameof(items));

            // An empty item collection returns default, which is null for this interface type, and
            // no popup is shown.
            if (items.Count == 0)
                return default;

            // Each item's own bounds must fit within 0..maximalQuantity and be ordered, and each
            // item needs a name of at most 255 characters. Item bounds are not checked against
            // minimalQuantity, and the item's current Quantity is not checked at all. For example,
            // with maximalQuantity 10, an item with maximal 12 throws.
            foreach (var (name, _, minimal, maximal) in items)
            {
                if (string.IsNullOrWhiteSpace(name))
                    throw new ArgumentOutOfRangeException(nameof(items), name, "Item name cannot be null or empty.");
                if (name.Length > 255)
                    throw new ArgumentOutOfRangeException(nameof(items), name, "Item name length must be less or equal to 255.");

                if (minimal < 0 || minimal > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), minimal, $"Minimal quantity value of item '{name}' must be >= 0 and <= {maximalQuantity}.");

                if (maximal < 0 || maximal > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), maximal, $"Maximal quantity value of item '{name}' must be >= 0 and <= {maximalQuantity}.");

                if (minimal > maximal)
                    throw new ArgumentOutOfRangeException(nameof(items), minimal, $"Minimal quantity value of item '{name}' must be <= {maximal}.");
            }

            // The items are handed to the host unchanged; the host's result is returned as the
            // list of chosen quantities.
            return UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginQuantityChangerPopup(
                title,
                text,
                minimalQuantity,
                maximalQuantity,
                items,
                okBtnText,
                cancelBtnText
            ));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if(settings == null)
                throw new ArgumentNullException(nameof(settings));

            // Maps each enabled input kind to its tab title; the tabs are added in the order
            // numeric, barcode, phone.
            var inputTypeHints = new Dictionary<InputTypes, string>();

            // The switch has no default branch, so any mode other than the two listed adds no
            // numeric tab.
            switch(settings.NumericInputMode)
            {
                case NumericInputMode.Enabled:
                    inputTypeHints.Add(InputTypes.Number, settings.TabTitleNumericString);
                    break;
                case NumericInputMode.DisplayOnly:
                    // Display-only numeric input is shown through the human-readable phone input
                    // type, still using the numeric tab title.
                    inputTypeHints.Add(InputTypes.HumanReadPhone, settings.TabTitleNumericString);
                    break;
            }

            if(settings.EnableBarcode)
                inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
            if(settings.EnablePhone)
                inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);

            // With no tabs at all, the card slider alone falls back to the plain card input
            // dialog. That fallback keeps the title but drops the hint and the custom button
            // texts. With nothing enabled, the call throws.
            if(inputTypeHints.Count == 0)
            {
                if(settings.EnableCardSlider)
                    return ((IViewManager)this).ShowInputDialog(title, ApiData.View.InputDialogTypes.Card, null, null, null);

                throw new ArgumentOutOfRangeException(nameof(settings), settings, $"Some input types must be selected.");
            }

            // The card-slider flag and the settings converted by FromApi are passed alongside the
            // tab map.
            return ConvertToV9Preview1InputResult(
                UiDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title,
                                                                                                hint,
                                                                                                inputTypeHints,
                                                                                                settings.EnableCardSlider,
                                                                                                settings.FromApi(),
                                                                                                okBtnText,
                                                                                                cancelBtnText)));
        }

        /// <summary>
        /// These simple popups route through the void Show overload, which applies the disposed and
        /// background checks and runs on the UI thread.
        /// </summary>
        public void ShowOkPopup(string title, string message, string okBtnText = null)
        {
            Show(mb => mb.ShowOk(message, title, okBtnText: okBtnText));
        }

        public void ShowClosePopup(string title, string message, string closeBtnText = null)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.Close, closeBtnText: closeBtnText));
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
            // Only an Ok result yields true; closing the popup in any other way yields false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel, okBtnText: okBtnText, cancelBtnText: cancelBtnText))
                   == DialogResult.Ok;
        }

        public bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null)
        {
            // Only Retry yields true; Cancel or any other result yields false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel, cancelBtnText: cancelBtnText, retryBtnText: retryBtnText))
                   == DialogResult.Retry;
        }

        public bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null)
        {
            var dialogResult = Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel, cancelBtnText: cancelBtnText, yesBtnText: yesBtnText, noBtnText: noBtnText));
            // Yes maps to true, No to false, and Cancel or any other result to null.
            switch (dialogResult)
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
            var dialogResult = Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel, cancelBtnText: cancelBtnText, retryBtnText: retryBtnText, ignoreBtnText: ignoreBtnText));
            // Retry maps to true, Ignore to false, and Cancel or any other result to null.
            switch (dialogResult)
            {
                case DialogResult.Retry:
                    return true;
                case DialogResult.Ignore:
                    return false;
                default:
                    return null;
            }
        }
        
        public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue, bool capitalize = false, bool isPassword = false, string okBtnText = null, string cancelBtnText = null)
        {
            // The message box takes isMultiline before initialText, so the argument order differs
            // from this method's signature.
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword, okBtnText, cancelBtnText));
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue, bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false, string okBtnText = null, string cancelBtnText = null)
        {
            var result = Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode, okBtnText, cancelBtnText));
            // The extended keyboard returns the host result type, which is converted just like the
            // input dialogs' results.
            return ConvertToV9Preview1InputResult(result);
        }

        /// <summary>
        /// Показывает нампад для ввода даты.
        /// </summary>
        /// <param name="selectedDate">Выбранная по умолчанию дата.</param>
        /// <param name="title">Заголовок.</param>
        /// <param name="okBtnText">Текст кнопки подтверждения.</param>
        /// <param name="cancelBtnText">Текст кнопки отмены.</param>
        /// <returns>Выбранная дата или null, если окно закрыто без подтверждения выбора.</returns>
        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowDateNumpadPopup(selectedDate, title, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// Показывает календарь для выбора даты.
        /// </summary>
        /// <param name="selectedDate">Выбранная по умолчанию дата.</param>
        /// <param name="title">Заголовок.</param>
        /// <param name="minDate">Минимально доступная дата.</param>
        /// <param name="maxDate">Максимальная доступная дата.</param>
        /// <param name="okBtnText">Текст кнопки подтверждения.</param>
        /// <param name="cancelBtnText">Текст кнопки отмены.</param>
        /// <returns>Выбранная дата или null, если окно закрыто без подтверждения выбора.</returns>
        public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// Показывает календарь для выбора даты и времени.
        /// </summary>
        /// <param name="selectedDate">Выбранные по умолчанию дата и время.</param>
        /// <param name="title">Заголовок.</param>
        /// <param name="minDate">Минимально доступная дата и время.</param>
        /// <param name="maxDate">Максимальная доступная дата и время.</param>
        /// <param name="okBtnText">Текст кнопки подтверждения.</param>
        /// <param name="cancelBtnText">Текст кнопки отмены.</param>
        /// <returns>Выбранные дата и время или null, если окно закрыто без подтверждения выбора.</returns>
        public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// The null check runs before the disposed check. No background check is made, since this
        /// is the only channel a background operation has.
        /// </summary>
        public void ChangeProgressBarMessage(string message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            CheckNotDisposed();
            // In background mode the callback is the constructor's null argument. For the private
            // constructor it is also null, so the message is silently dropped.
            changeProgressBarMessage?.Invoke(message);
        }

        public void NavigateToOrderAfterOperation(IOrder apiOrder)
        {
            if (apiOrder == null)
                throw new ArgumentNullException(nameof(apiOrder));

            CheckNotDisposed();

            // Always false for background instances and for the obsolete factory, so those throw
            // here.
            if (!CanNavigateAfterOperation)
                throw new InvalidOperationException("Navigation after operation not supported.");

            // Navigation needs a logged-in user for the access check below; without an active
            // session the call throws.
            var currentLoggedUser = ServiceFactory.Instance.Users.ActiveSession?.User;

            if (currentLoggedUser == null)
                throw new InvalidOperationException("Current logged user must be not null.");

            // The order is re-read from the front entities by id; the API object is used only for
            // its Id.
            var orderEntity = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(apiOrder.Id);
            if (orderEntity == null)
                throw new EntityNotFoundException(apiOrder.Id, typeof(IOrder));
            // Delivery orders are excluded even though they are found as base order entities.
            if (orderEntity is IDeliveryOrderEntity)
                throw new ConstraintViolationException("Navigation to delivery order is not supported.");

            // The status and access checks run before the screen is recorded, so a failure leaves
            // ScreenToNavigateAfterOperation as it was.
            EditSessionWriter.CheckOrderStatusIsOpen(orderEntity.Status);
            EditSessionWriter.CheckOrderAccessPermissions(orderEntity, currentLoggedUser);

            ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(orderEntity);
        }

        /// <summary>
        /// All MessageBox-based popups pass through here. The checks run on the calling thread,
        /// while the delegate runs on the UI thread, and its value is returned to the caller.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBox, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();
            var result = UiDispatcher.Execute(() => func(Controller.ViewManager.MessageBox));
            return result;
        }
        
        /// <summary>
        /// Adapts a void action to the generic overload by returning Unit.Default, so both forms
        /// share the same checks and dispatch.
        /// </summary>
        private void Show(Action<IMessageBox> action)
        {
            Show(mb =>
            {
                action(mb);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Null for background instances and for the obsolete factory; set only by the public
        /// constructor.
        /// </summary>
        private readonly Action<string> changeProgressBarMessage;
    }
}
