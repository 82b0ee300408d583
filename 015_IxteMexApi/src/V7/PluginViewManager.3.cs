/*
 * Gives plugins dialogs, popups and permission checks by validating arguments, running the real UI
 * call through UiDispatcher.Execute against Controller.ViewManager, and converting results into
 * plugin API types. Interactive methods first check that the instance is neither disposed nor
 * background. An instance is background when the public constructor gets a null progress callback,
 * while the private constructor behind CreateInObsoleteWay always makes a foreground one.
 * Message-box methods share the generic Show helper, which does both checks and the dispatch in
 * one place. ChangeProgressBarMessage is the only instance method that skips the background check.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Runtime.Remoting;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.Settings;
using IxteMex.Controllers.Core;
using StringExtensions = Brarovo.Framework.Common.StringExtensions;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    /// <summary>
    /// Реализация <see cref="IViewManager"/>.
    /// </summary>
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// The instance made here is always foreground, and its constructor does not assign the
        /// progress callback.
        /// </summary>
        [Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
        public static PluginViewManager CreateInObsoleteWay()
        {
            return new PluginViewManager();
        }

        /// <summary>
        /// Для взаимодействия с оборудованием.
        /// </summary>
        private PluginViewManager()
        {
            this.IsBackground = false;
        }

        /// <summary>
        /// Конструктор для используемого внутри RMS.
        /// </summary>
        /// <param name="changeProgressBarMessage">Обработчик события на изменение сообщения отображаемого в окне 
        ///     прогресса, или null, если процесс является фоновым.</param>
        public PluginViewManager(Action<string> changeProgressBarMessage)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            // A null callback makes every dialog method throw InvalidOperationException.
            // ChangeProgressBarMessage still works, but it has nowhere to send its text.
            IsBackground = changeProgressBarMessage == null;
        }

        private void CheckNotDisposed()
        {
            if (Disposed) throw new ObjectDisposedException(nameof(PluginViewManager));
        }

        private void CheckNotBackground()
        {
            if (IsBackground) throw new InvalidOperationException("It is background operation.");
        }

        private bool IsBackground { get; }

        IInputDialogResult IViewManager.ShowInputDialog(
            string title, 
            InputDialogTypes type,
            int? initialValue)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Number, Barcode and Card pass this check. Only Card sets the card flag on the
            // controller dialog, so Number and Barcode open the same dialog.
            if (type.NotIn(InputDialogTypes.Number, InputDialogTypes.Barcode, InputDialogTypes.Card))
            {
                throw new ArgumentOutOfRangeException(
                    nameof(type), 
                    type, 
                    $"Type must be {nameof(InputDialogTypes)}.{InputDialogTypes.Card} or {nameof(InputDialogTypes)}.{InputDialogTypes.Number}");
            }

            var result = UiDispatcher.Execute(() => Controller.ViewManager.ShowInputDialog(title, type == InputDialogTypes.Card, 0, 0, initialValue, null, null));

            return ConvertToV7InputResult(result);
        }

        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCode == null) throw new ArgumentNullException(nameof(permissionCode));

            // Codes are matched exactly, and the first permission with that code is used.
            var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null)
            {
                throw new ArgumentException($"Permission \"{permissionCode}\" not found.");
            }

            // A null auth result becomes a null user. Otherwise the authenticated user is
            // projected into the API's IUser.
            return UiDispatcher.Execute(() =>
            {
                IAuthData authData = Controller.ViewManager.MessageBox.ShowCheckPermission(
                    permission,
                    showConfirmPopupAnyway,
                    false);
                if (authData == null) return null;
                return new Projector().CreateFrom(authData.User);
            });
        }

        IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCodes == null) throw new ArgumentNullException(nameof(permissionCodes));
            if (permissionCodes.Length == 0) throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

            // оставляем только уникальные
            permissionCodes = permissionCodes.Distinct().ToArray();

            // Duplicates were removed above, so a shorter permissions array means some codes
            // matched nothing. For example, ["A","A","B"] becomes ["A","B"]; if only A exists, 1 <
            // 2 and the message lists "B".
            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            if (permissions.Length < permissionCodes.Length)
            {
                throw new ArgumentException(
                    $"Permissions not found: {StringExtensions.Join(permissionCodes.Except(permissions.Select(p => p.Code)), ", ")}",
                    nameof(permissionCodes));
            }

            // The check mode is converted to the controller's type. A null auth result gives a
            // null user, as in the single-permission popup.
            return UiDispatcher.Execute(() =>
            {
                IAuthData authData = Controller.ViewManager.MessageBox.ShowCheckPermissions(
                    permissions,
                    showConfirmPopupAnyway,
                    checkMode.ToBrarovoType(),
                    null);
                if (authData == null) return null;
                return new Projector().CreateFrom(authData.User);
            });
        }

        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (input == null) throw new ArgumentNullException(nameof(input));

            // An empty list returns -1 without showing any UI, the same value as an empty
            // selection below.
            if (input.Count == 0) return -1;

            // An index outside the list means nothing is preselected. It is not an error.
            var selectedItem = selectedItemindex >= 0 && selectedItemindex < input.Count ? input[selectedItemindex] : null;
            var selectedString = UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth));
            // The controller returns the chosen string, and IndexOf maps it back to the first
            // match. With ["a","b","a"], picking the third item returns 0.
            return selectedString == null ? -1 : input.IndexOf(selectedString);
        }

        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title,
            string text,
            int minimalQuantity,
            int maximalQuantity,
            IReadOnlyCollection<(string,int,int,int)> items)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // Title is required and capped at 255 characters. Text may be null but has the same
            // cap.
            if (string.IsNullOrWhiteSpace(title))
                throw new ArgumentOutOfRangeException(nameof(title), title, $"Title cannot be null or empty.");
            if (title.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");
            if (text != null && text.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");

            // Both overall bounds must lie in 0..1000 with min ≤ max. For example, min 5 and max 3
            // fails, and the error is reported against minimalQuantity.
            if(minimalQuantity < 0 || minimalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
            if (maximalQuantity < 0 || maximalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
            if (maximalQuantity < minimalQuantity)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

            if (items == null)
                throw new ArgumentNullException(nameof(items));

            // An empty item collection returns null rather than an empty result, and no popup is
            // shown.
            if(items.Count == 0)
                return null;

            // Each tuple needs a non-blank name of at most 255 characters. Item2 is passed through
            // unchecked.
            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.Item1))
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item1, $"Item name cannot be null or empty.");
                if (item.Item1.Length > 255)
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item1, $"Item name length must be less or equal to {255}.");

                // Item bounds are checked against 0..maximalQuantity, not minimalQuantity, and
                // Item3 must not exceed Item4. With maximalQuantity 10, an item of (…, 2, 12)
                // fails on Item4.
                if(item.Item3 < 0 || item.Item3 > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item3, $"Minimal quantity value of item '{item.Item1}' must be >= 0 and <= {maximalQuantity}.");
                if (item.Item4 < 0 || item.Item4 > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item4, $"Maximal quantity value of item '{item.Item1}' must be >= 0 and <= {maximalQuantity}.");
                if (item.Item4 < item.Item3)
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item3, $"Minimal quantity value of item '{item.Item1}' must be <= {item.Item4}.");
            }
            
            // The validated items go to the controller unchanged, and its result is returned as
            // is.
            var result = UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items));
            return result;
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // Only enabled input types get an entry, each mapped to its tab title, in the order
            // numeric string, barcode, phone.
            var inputTypeHints = new Dictionary<InputTypes, string>();
            if (settings.EnableNumericString)
                inputTypeHints.Add(InputTypes.NumbericString, settings.TabTitleNumericString);
            if (settings.EnableBarcode)
                inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
            if (settings.EnablePhone)
                inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);

            // With none of the three tab types enabled, a card-slider-only setup falls back to the
            // Card input dialog, which repeats the disposal and background checks. With nothing
            // enabled at all, the call throws.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider) 
                    return ((IViewManager)this).ShowInputDialog(title, InputDialogTypes.Card, null);
                throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
            }

            // The card slider is passed as a flag alongside the tabs rather than as a dictionary
            // entry.
            IInputResult result = UiDispatcher.Execute(() => 
                Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider));

            return ConvertToV7InputResult(result);
        }

        public void ShowOkPopup(string title, string message)
        {
            // ShowOkPopup, ShowClosePopup and ShowErrorPopup return nothing, so they go through
            // the Action overload of Show.
            Show(mb => mb.ShowOk(message, title, false));
        }

        public void ShowClosePopup(string title, string message)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.OK, false));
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
            // Only OK maps to true. Any other dialog result gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OKCancel, false)) == DialogResult.OK;
        }

        public bool ShowRetryCancelPopup(string title, string message)
        {
            // Only Retry maps to true. Any other result gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel, false)) == DialogResult.Retry;
        }

        public bool? ShowYesNoCancelPopup(string title, string message)
        {
            // Yes gives true, No gives false, and any other result gives null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel, false)))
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
            // Retry gives true, Ignore gives false, and any other result gives null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel, false)))
            {
                case DialogResult.Retry:
                    return true;
                case DialogResult.Ignore:
                    return false;
                default:
                    return null;
            }
        }

        public string ShowKeyboard(
            string title, 
            string initialText = "", 
            bool isMultiline = true, 
            int maxLength = int.MaxValue,
            bool capitalize = false, 
            bool isPassword = false)
        {
            // The message box takes isMultiline before initialText, so the argument order here
            // differs from this method's parameters.
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(
            string title, 
            string initialText = "", 
            bool isMultiline = true, 
            int maxLength = int.MaxValue,
            bool capitalize = false, 
            bool isPassword = false,  
            bool enableCardSlider = false, 
            bool enableBarcode = false)
        {
            // The same reordering applies here. The card-slider and barcode flags are passed
            // through, and the controller's input result is converted to the API type.
            IInputResult result = Show(mb => mb.ShowExtendedKeyboardDialog(
                title, 
                isMultiline, 
                initialText, 
                maxLength,
                capitalize, 
                isPassword,  
                enableCardSlider, 
                enableBarcode));

            return ConvertToV7InputResult(result);
        }

        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title)
        {
            // The date popups return whatever nullable date the message box gives back, with no
            // conversion.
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

        /// <summary>
        /// Меняет текст заголовка окна прогресса выполнения операции.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public void ChangeProgressBarMessage(string message)
        {
            // A null message is rejected before the disposal check, even in background mode. With
            // no callback, the `?.` drops the message silently.
            if (message == null) throw new ArgumentNullException(nameof(message));
            CheckNotDisposed();
            changeProgressBarMessage?.Invoke(message);
        }

        /// <summary>
        /// Every wrapped message-box call checks disposal and background mode first. It then runs
        /// on the UI dispatcher, which fetches the message box inside the lambda and returns the
        /// lambda's result to the caller.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBox, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();
            return UiDispatcher.Execute(() => func(Controller.ViewManager.MessageBox));
        }

        private void Show(Action<IMessageBox> action)
        {
            // Wrapping the action to return Unit.Default lets void popups reuse the generic path
            // and its checks.
            Show(mb => { action(mb); return Unit.Default; });
        }
    }
}
