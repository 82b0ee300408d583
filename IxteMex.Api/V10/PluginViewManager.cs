/*
 * Lets a plug-in show dialogs and popups on the host's UI. It also records an order to open once
 * the plug-in's operation finishes. Every popup call first runs CheckNotDisposed and
 * CheckNotBackground, then checks its arguments. It then hands a delegate to the main-thread
 * dispatcher, which runs the host dialog through ViewManagerForApi.Instance and returns its
 * result. That result is then mapped to V10 API types. A manager built without a progress callback
 * is a background manager: every popup throws, progress messages have nowhere to go, and
 * navigation after the operation is off. NavigateToOrderAfterOperation does not navigate; it only
 * stores a screen in ScreenToNavigateAfterOperation for the code that owns this manager to read
 * later.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;

#endregion

namespace IxteMex.Api.V10
{
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// The dispatcher is resolved from the DI container on every access rather than stored in a
        /// field. Each dialog below passes its delegate to Execute and gets the dialog's result
        /// back from it.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
        }

        /// <summary>The caller's progress callback; null for a background manager.</summary>
        private readonly Action<string> changeProgressBarMessage;

        /// <summary>
        /// True exactly when the constructor got a null progress callback. CheckNotBackground uses
        /// it to reject every UI call.
        /// </summary>
        private bool IsBackground { get; }

        /// <summary>
        /// Can only be true for a foreground manager whose creator also asked for it.
        /// </summary>
        private bool CanNavigateAfterOperation { get; }

        /// <summary>
        /// Stays null until NavigateToOrderAfterOperation succeeds. A later successful call
        /// replaces the earlier target.
        /// </summary>
        internal IScreenToNavigate ScreenToNavigateAfterOperation { get; private set; }

        #region Public methods

        /// <summary>
        /// Example: new PluginViewManager(null, true) gives IsBackground = true and
        /// CanNavigateAfterOperation = false, so the navigation flag is ignored for background
        /// managers.
        /// </summary>
        public PluginViewManager(Action<String> changeProgressBarMessage, Boolean canNavigateAfterOperation = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            this.IsBackground = changeProgressBarMessage == null;
            this.CanNavigateAfterOperation = !this.IsBackground && canNavigateAfterOperation;
        }

        #region IViewManager implementation

        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type,
            int? initialValue, string okBtnText, string cancelBtnText)
        {
            this.CheckNotDisposed();
            this.CheckNotBackground();

            // Keyboard, Card and Number are accepted; any other value throws before any UI is
            // shown. The enum name is passed to the host popup as a string.
            if (type.NotIn(InputDialogTypes.Keyboard, InputDialogTypes.Card, InputDialogTypes.Number))
            {
                throw new ArgumentOutOfRangeException("type", type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");
            }
            // The host's raw input result goes through ConvertToV10InputResult, so a result type
            // it does not know comes back as null.
            return ConvertToV10InputResult(
                MainThreadDispatcher.Execute(
                    () => ViewManagerForApi.Instance.ShowInputPopup(title, type.ToString(), initialValue, okBtnText: okBtnText, closeBtnText: cancelBtnText)));
        }

        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
        {
            this.CheckNotDisposed();
            this.CheckNotBackground();

            if (permissionCode == null)
            {
                throw new ArgumentNullException("permissionCode");
            }

            // Matches the exact code against the known permission list, so an unknown code fails
            // here before any popup appears.
            var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null)
            {
                throw new ArgumentException("Permission \"" + permissionCode + "\" not found.");
            }

            return MainThreadDispatcher.Execute(() =>
            {
                var authData = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermission(
                    permission, showConfirmPopupAnyway, cancelBtn:
                    cancelBtnText);
                // When the popup returns no auth data, the caller gets null instead of a user.
                if (authData == null)
                {
                    return null;
                }
                // Projects the host user who passed the check into the API IUser type.
                return new Data.Projector().CreateFrom(authData.User);
            });
        }

        IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway,
            PermissionsCheckMode checkMode, string cancelBtnText)
        {
            this.CheckNotDisposed();
            this.CheckNotBackground();

            if (permissionCodes == null)
            {
                throw new ArgumentNullException("permissionCodes");
            }

            if (permissionCodes.Length == 0)
            {
                throw new ArgumentException("Permission codes array is empty", "permissionCodes");
            }

            // Duplicates are removed first so the count comparison below works. Example:
            // ["A","A","B"] with both codes known gives 2 distinct codes and 2 matches, so nothing
            // is thrown; without Distinct, 2 < 3 would report a missing permission.
            permissionCodes = permissionCodes.Distinct().ToArray();

            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            // Fewer matches than distinct codes means at least one code is unknown. Except lists
            // exactly the codes that found no match.
            if (permissions.Length < permissionCodes.Length)
            {
                throw new ArgumentException(
                    "Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "),
                    "permissionCodes");
            }

            return MainThreadDispatcher.Execute(() =>
            {
                var authData = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermissions(
                    permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType(), cancelBtnText);
                if (authData == null)
                {
                    return null;
                }
                return new Data.Projector().CreateFrom(authData.User);
            });
        }


        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex,
            ButtonWidth buttonWidth, string closeBtnText)
        {
            this.CheckNotDisposed();
            this.CheckNotBackground();

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // An empty list returns -1 without showing a popup, the same value the caller gets
            // when nothing is chosen.
            if (input.Count == 0)
            {
                return -1;
            }

            // An out-of-range index just means nothing is preselected. Example: index 5 in a
            // 3-item list gives null.
            var selectedItem = (selectedItemindex < 0 || selectedItemindex >= input.Count)
                ? null
                : input[selectedItemindex];
            var result =
                MainThreadDispatcher.Execute(
                    () =>
                        ViewManagerForApi.Instance.ShowPluginChooserPopup(input, title, selectedItem, (int) buttonWidth,
                            closeBtnText));

            // The popup returns the chosen string, which IndexOf maps back to a position. With
            // duplicate strings, such as ["Tea","Tea"], picking the second item still returns 0.
            return result == null ? -1 : input.IndexOf(result);
        }

        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text,
            int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items,
            string okBtnText, string cancelBtnText)
        {
            this.CheckNotDisposed();
            this.CheckNotBackground();
            // Validation order is: title, text, dialog bounds, items. The first rule that fails
            // throws, so the popup is never shown with bad input.
            if (string.IsNullOrWhiteSpace(title))
            {
                throw new ArgumentOutOfRangeException(nameof(title), title, $"Title cannot be null or empty.");
            }
            if (title.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title length must be less or equal to 255.");
            }
            if (text?.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(text), text, "Text length must be less or equal to 255.");
            }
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
            // An empty item collection returns null without showing a popup.
            if (items.Count == 0)
            {
                return null;
            }
            // Each item's own bounds are checked against the dialog's maximalQuantity, not against
            // minimalQuantity. Example: with dialog bounds 1..10, an item range of 0..5 passes.
            foreach (var (name, quantity, fitemQuantityMinimalValue, fitemQuantityMaximalValue) in items) {			
                if (string.IsNullOrWhiteSpace(name))
                {
                    throw new ArgumentOutOfRangeException(nameof(items), name, $"Item name cannot be null or empty.");
                }
                if (name.Length > 255)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), name, "Item name length must be less or equal to 255.");
                }
                if (fitemQuantityMinimalValue < 0 || fitemQuantityMinimalValue > maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), fitemQuantityMinimalValue, $"Minimal quantity value of item '{name}' must be >= 0 and <= {maximalQuantity}.");
                }
                if (fitemQuantityMaximalValue < 0 || fitemQuantityMaximalValue > maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), fitemQuantityMaximalValue, $"Maximal quantity value of item '{name}' must be >= 0 and <= {maximalQuantity}.");
                }
                if (fitemQuantityMinimalValue > fitemQuantityMaximalValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), fitemQuantityMinimalValue, $"Minimal quantity value of item '{name}' must be <= {fitemQuantityMaximalValue}.");
                }
            }

            // The items go to the host popup unchanged, and the collection it returns is passed
            // straight back to the caller.
            return
                MainThreadDispatcher.Execute(
                    () =>
                        ViewManagerForApi.Instance.ShowPluginQuantityChangerPopup(title, text, minimalQuantity,
                            maximalQuantity, items, okBtnText, cancelBtnText));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
        {
            this.CheckNotDisposed();
            this.CheckNotBackground();

            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // Maps each enabled input tab to its tab title. Each key is added at most once, so Add
            // cannot hit a duplicate key.
            var inputTypeHints = new Dictionary<IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes, string>();

            // Only Decimal and Cost add a numeric tab; any other NumericInputMode adds none.
            switch (settings.NumericInputMode)
            {
                case NumericInputMode.Decimal:
                    inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Number, settings.TabTitleNumericString);
                    break;
                case NumericInputMode.Cost:
                    inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Cost, settings.TabTitleNumericString);
                    break;
            }

            if (settings.EnableBarcode)
            {
                inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Barcode, settings.TabTitleBarcode);
            }

            if (settings.EnablePhone)
            {
                inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Phone, settings.TabTitlePhone);
            }

            // Allow Card mode only if other modes disabled.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                {
                    // Card-only mode falls back to the plain card dialog. The hint and both button
                    // texts are not passed on.
                    return ((IViewManager)this).ShowInputDialog(title, InputDialogTypes.Card, null, null,
                        null);
                }
                // Reached when no tab is enabled and the card slider is off.
                throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
            }

            // The card slider is passed as a flag next to the tabs, and settings.FromApi()
            // converts the settings for the host popup. The result is mapped the same way as in
            // ShowInputDialog.
            return ConvertToV10InputResult(
                MainThreadDispatcher.Execute(
                    () => ViewManagerForApi.Instance.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider, settings.FromApi(), okBtnText, cancelBtnText)));
        }

        #endregion

        #region Old IViewManager API

        /// <summary>
        /// Each old-API popup wraps a single IMessageBoxBase call in Show, so each one gets the
        /// disposal and background checks and runs through the main-thread dispatcher.
        /// </summary>
        public void ShowOkPopup(string title, string message, string okBtnText = null)
        {
            Show(mb => mb.ShowOk(message, title, okBtn: okBtnText));
        }

        public void ShowClosePopup(string title, string message, string closeBtnText = null)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.Close, closeBtn: closeBtnText));
        }

        public void ShowErrorPopup(string message, string closeBtnText = null)
        {
            Show(mb => mb.ShowError(message, closeBtn: closeBtnText));
        }

        public bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null)
        {
            // Passes on the host's boolean answer unchanged.
            return Show(mb => mb.ShowYesNo(message, title, yesBtnText, noBtnText));
        }

        public bool ShowOkCancelPopup(string title, string message, string okBtnText = null, string cancelBtnText = null)
        {
            // Any result other than Ok, including closing the box, gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel, okBtn: okBtnText, cancelBtn: cancelBtnText))
                == DialogResult.Ok;
        }

        public bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null)
        {
            // Only Retry gives true; Cancel or any other result gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel, retryBtn: retryBtnText, cancelBtn: cancelBtnText))
                == DialogResult.Retry;
        }

        public bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null)
        {
            // Yes maps to true, No to false, and Cancel or any other result to null.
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

        public bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null, string ignoreBtnText = null, string cancelBtnText = null)
        {
            // Retry maps to true, Ignore to false, and Cancel or any other result to null.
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

        public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true,
                                   int maxLength = Int32.MaxValue,
                                   bool capitalize = false, bool isPassword = false,
                                   string okBtnText = null, string cancelBtnText = null)
        {
            // The host method takes isMultiline before initialText, so the arguments are reordered
            // here.
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword, okBtnText, cancelBtnText));
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(
            string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue, bool capitalize = false,
            bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false,
            string okBtnText = null, string cancelBtnText = null)
        {
            // Mapped by ConvertToV10InputResult, so typed text, a swiped card or a scanned barcode
            // each come back as an API result.
            return ConvertToV10InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize,
                isPassword, enableCardSlider, enableBarcode, okBtnText, cancelBtnText)));
        }

        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowDateNumpadPopup(selectedDate, title, okBtnText, cancelBtnText));
        }

        public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate,
            string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate,
            string okBtnText = null, string cancelBtnText = null)
        {
            return Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        public void ChangeProgressBarMessage(string message)
        {
            // Null is rejected before the disposal check. A background manager accepts the message
            // but has no callback to pass it to, so it is dropped.
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            CheckNotDisposed();
            changeProgressBarMessage?.Invoke(message);
        }

        public void NavigateToOrderAfterOperation(IOrder apiOrder)
        {
            if (apiOrder == null)
            {
                throw new ArgumentNullException(nameof(apiOrder));
            }

            CheckNotDisposed();
            // False for background managers and for managers not created with navigation enabled.
            if (!this.CanNavigateAfterOperation)
            {
                throw new InvalidOperationException("Navigation after operation not supported.");
            }

            // Navigation needs a user with an active session, and that user is also used for the
            // access check below.
            var currentUser = ServiceFactory.Instance.CurrentUser.ActiveSession?.User;
            if (currentUser == null)
            {
                throw new InvalidOperationException("Current logged user must be not null.");
            }

            // The order is looked up by the API order's id. A missing order is reported with that
            // id and the API IOrder type.
            var brarovoOrder = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(apiOrder.Id);
            if (brarovoOrder == null)
            {
                throw new EntityNotFoundException(apiOrder.Id, typeof(IOrder));
            }

            // Delivery orders are rejected even when they exist.
            if (brarovoOrder is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity)
            {
                throw new ConstraintViolationException("Navigation to delivery order is not supported.");
            }

            // Both checks run before the assignment below, so if either throws, the previous
            // navigation target stays in place.
            EditSessionWriter.CheckOrderStatusIsOpen(brarovoOrder.Status);
            EditSessionWriter.CheckOrderAccessPermissions(brarovoOrder, currentUser);

            this.ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(brarovoOrder);
        }

        #endregion

        #endregion

        #region Privates

        /// <summary>
        /// The shared path for message-box popups: it checks state, then calls func on the host
        /// message box through the main-thread dispatcher and returns its result.
        /// </summary>
        private TResult Show<TResult>([NotNull] Func<IMessageBoxBase, TResult> func)
        {
            this.CheckNotDisposed();
            this.CheckNotBackground();
            return MainThreadDispatcher.Execute(() => func(ViewManagerForApi.Instance.MessageBoxForApi));
        }

        private void Show([NotNull] Action<IMessageBoxBase> action)
        {
            // Wraps the void action in the generic overload, using Unit.Default as a placeholder
            // result, so both overloads share one set of checks.
            this.Show(mb => { action(mb); return Unit.Default; });
        }

        private void CheckNotDisposed()
        {
            // Disposed is inherited from DisconnectableMarshalByRefObject. Once it is set, every
            // public entry point here throws.
            if (this.Disposed)
            {
                throw new ObjectDisposedException(nameof(PluginViewManager));
            }
        }

        private void CheckNotBackground()
        {
            if (this.IsBackground)
            {
                throw new InvalidOperationException("It is background operation.");
            }
        }
        #endregion
    

        /// <summary>
        /// The dialog's result as the plug-in sees it: a number, a card, or the entered text (text,
        /// phone and barcode tabs: V10's API has one text result); nothing (cancelled) or an
        /// unknown result is null.
        /// </summary>
        private static IInputDialogResult ConvertToV10InputResult(IInputResult result)
        {
            // Each result type has its own branch, so the order of the cases does not change the
            // outcome.
            switch (result)
            {
                case NumberInputResult number:
                    return new NumberInputDialogResult(number.Number);
                case CardInputResult card:
                    // Card results are converted by their ToApi extension rather than built here.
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
