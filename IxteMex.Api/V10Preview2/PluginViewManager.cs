/*
 * Implements the plugin API's view manager for one operation. Each dialog method first refuses to
 * run once Disposed is set, or when no progress callback was given (a background operation). It
 * then validates its arguments, hands the popup call to the dispatcher resolved from the DI
 * container, and converts the host's answer into API types. Message-box style popups share the
 * private Show helpers, which run both checks and pass ViewManagerForApi.Instance.MessageBoxForApi
 * to the caller's lambda. The constructor's callback both marks the instance as foreground and
 * lets ChangeProgressBarMessage update the overlay text. NavigateToOrderAfterOperation only
 * records a target in ScreenToNavigateAfterOperation; this class itself never acts on it.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.View;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Управление диалоговыми окнами: сообщения, запросы подтверждения, ввод данных.
    /// </summary>
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// Expression-bodied, so the dispatcher is resolved from DiHelper.Container anew on every
        /// access rather than cached in a field.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

        /// <summary>
        /// Overlay message callback; it is also the only input for the background flag, since a
        /// null callback means a background operation.
        /// </summary>
        private readonly Action<string> changeProgressBarMessage;

        /// <summary>
        /// Set once in the constructor; when true, every dialog method throws through
        /// CheckNotBackground, while ChangeProgressBarMessage quietly does nothing because its
        /// callback is null.
        /// </summary>
        private bool IsBackground { get; }

        /// <summary>
        /// Never true for a background instance, because the constructor ANDs the requested flag
        /// with !IsBackground.
        /// </summary>
        private bool CanNavigateAfterOperation { get; }
        /// <summary>
        /// Null until NavigateToOrderAfterOperation passes all its checks; each later successful
        /// call replaces the earlier target.
        /// </summary>
        internal IScreenToNavigate ScreenToNavigateAfterOperation { get; private set; }

        /// <summary>
        /// Создает экземпляр ViewManager
        /// </summary>
        /// <param name="changeProgressBarMessage">Коллбек для смены сообщения в покдложке прогресса. null означает фоновую операцию.</param>
        /// <param name="canNavigateAfterOperation">Признак разрешения прогресс-бару навигировать на заказную после окончания своей работы</param>
        public PluginViewManager(Action<string> changeProgressBarMessage, bool canNavigateAfterOperation = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            // Example: new PluginViewManager(null, true) gives IsBackground = true and
            // CanNavigateAfterOperation = false, so the navigation request is dropped here and
            // NavigateToOrderAfterOperation later throws.
            IsBackground = changeProgressBarMessage == null;
            CanNavigateAfterOperation = !IsBackground && canNavigateAfterOperation;
        }

        private void CheckNotDisposed()
        {
            // Each dialog method calls this first, so a disposed instance fails before any
            // argument check or popup.
            if (Disposed)
                throw new ObjectDisposedException(nameof(PluginViewManager));
        }

        private void CheckNotBackground()
        {
            // Dialogs need a foreground operation; a background instance gets
            // InvalidOperationException here instead of any UI.
            if (IsBackground)
                throw new InvalidOperationException("It is background operation.");
        }

        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            // Only the values listed here are accepted: Card, Number, or both flags combined; any
            // other value is rejected before the dispatcher is touched.
            if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.Card | InputDialogTypes.Number))
                throw new ArgumentOutOfRangeException(nameof(type), type, $"Type must be {nameof(InputDialogTypes)}.{nameof(InputDialogTypes.Card)} or {nameof(InputDialogTypes)}.{nameof(InputDialogTypes.Number)}");
            // The type reaches the host as its ToString() text, and the host's result is mapped by
            // ConvertToV10Preview2InputResult, so a null result comes back as null.
            return ConvertToV10Preview2InputResult(MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowInputPopup(title, type.ToString(), initialValue, okBtnText: okBtnText, closeBtnText: cancelBtnText)));
        }

        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));
            // Exact, case-sensitive string match against the full Permission.VALUES list; an
            // unknown code fails here, before any popup is shown.
            var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null)
                throw new ArgumentException($"Permission \"{permissionCode}\" not found.");
            return MainThreadDispatcher.Execute(() =>
            {
                // A null identity maps to a null IUser; otherwise the identity's user is projected
                // into the API user type.
                var identity = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermission(permission, showConfirmPopupAnyway, cancelBtn: cancelBtnText);
                return identity == null ? null : new Projector().CreateFrom(identity.User);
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
            // Duplicates are removed first so the count comparison below stays correct: codes
            // ["A", "A"] become ["A"] and match a single permission.
            permissionCodes = permissionCodes.Distinct().ToArray();
            // The resulting array follows the order of Permission.VALUES, not the order of the
            // codes passed in.
            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            // Any code without a match leaves permissions shorter than the distinct codes.
            // Example: codes [A, X] where only A exists gives 1 < 2, and Except puts "X" into the
            // message.
            if (permissions.Length < permissionCodes.Length)
                throw new ArgumentException($"Permissions not found: {StringExtensions.Join(permissionCodes.Except(permissions.Select(p => p.Code)), ", ")}", nameof(permissionCodes));

            return MainThreadDispatcher.Execute(() =>
            {
                // The API check mode is converted with ToBrarovoType before it reaches the host's
                // message box.
                var identity = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermissions(
                    permissions,
                    showConfirmPopupAnyway,
                    checkMode.ToBrarovoType(),
                    cancelBtnText);
                return identity == null ? null : new Projector().CreateFrom(identity.User);
            });
        }

        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            // An empty list returns -1 without showing a popup, the same value a null answer gives
            // below.
            if (input.Count == 0)
                return -1;

            // An out-of-range index, such as 5 for a three-item list or any negative value, means
            // no preselected item rather than an error.
            var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count
                ? null
                : input[selectedItemindex];

            // The host works with the strings themselves, and buttonWidth is passed as its integer
            // value.
            var selectedValue = MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowPluginChooserPopup(input,
                                                                                                            title,
                                                                                                            selectedItem,
                                                                                                            (int) buttonWidth,
                                                                                                            closeBtnText));
            // The chosen string is mapped back to a position with IndexOf, which finds the first
            // equal entry. With [a, b, a], picking either "a" yields 0.
            return selectedValue == null
                ? -1
                : input.IndexOf(selectedValue);
        }

        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title,
                                                                       string text,
                                                                       int minimalQuantity,
                                                                       int maximalQuantity,
                                                                       IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items,
                                                                       string okBtnText,
                                                                       string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            // The title is required, with 1 to 255 characters; whitespace-only counts as missing.
            if (String.IsNullOrWhiteSpace(title))
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
            if (title.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");

            // The text may be null, but if present it is held to the same 255-character limit.
            if (text != null && text.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");

            // Both overall bounds must lie in 0..1000 and be ordered. Example: minimalQuantity 5
            // with maximalQuantity 3 fails at the third check.
            if (minimalQuantity < 0 || minimalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
            if (maximalQuantity < 0 || maximalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
            if (minimalQuantity > maximalQuantity)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

            if (items == null)
                throw new ArgumentNullException(nameof(items));
            // An empty item list returns null without a popup, but only after the title, text and
            // range checks above have passed.
            if (items.Count == 0)
                return null;
            // Each item needs a non-blank name of at most 255 characters and its own range inside
            // 0..maximalQuantity. Example: with maximalQuantity 10, item ("x", 2, 0, 12) fails
            // because 12 > 10.
            foreach (var (itemText, initialQuantity, itemMinimalQuantity, itemMaximalQuantity) in items)
            {
                if (String.IsNullOrWhiteSpace(itemText))
                    throw new ArgumentOutOfRangeException(nameof(items), itemText, "Item name cannot be null or empty.");
                if (itemText.Length > 255)
                    throw new ArgumentOutOfRangeException(nameof(items), itemText, $"Item name length must be less or equal to {255}.");
                if (itemMinimalQuantity < 0 || itemMinimalQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), itemMinimalQuantity, $"Minimal quantity value of item '{itemText}' must be >= 0 and <= {maximalQuantity}.");
                if (itemMaximalQuantity < 0 || itemMaximalQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), itemMaximalQuantity, $"Maximal quantity value of item '{itemText}' must be >= 0 and <= {maximalQuantity}.");
                if (itemMinimalQuantity > itemMaximalQuantity)
                    throw new ArgumentOutOfRangeException(nameof(items), itemMinimalQuantity, $"Minimal quantity value of item '{itemText}' must be <= {itemMaximalQuantity}.");
            }

            // Items go to the host as given, and the host's returned collection is passed back
            // unchanged.
            return MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowPluginQuantityChangerPopup(title,
                                                                                                                text,
                                                                                                                minimalQuantity,
                                                                                                                maximalQuantity,
                                                                                                                items,
                                                                                                                okBtnText,
                                                                                                                cancelBtnText));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            // Maps each input tab's type to its tab title; Dictionary.Add would throw on a
            // repeated key, but each type is added at most once here.
            var inputTypeHints = new Dictionary<InputTypes, string>();
            // Only Decimal and Cost add a numeric tab, titled by TabTitleNumericString; any other
            // mode adds none.
            switch (settings.NumericInputMode)
            {
                case NumericInputMode.Decimal:
                    inputTypeHints.Add(InputTypes.Number, settings.TabTitleNumericString);
                    break;
                case NumericInputMode.Cost:
                    inputTypeHints.Add(InputTypes.Cost, settings.TabTitleNumericString);
                    break;
            }

            if (settings.EnableBarcode)
                inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
            if (settings.EnablePhone)
                inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);

            // With no tab selected, settings that enable only the card slider fall back to the
            // plain input dialog with the Card type, a null initial value and null button texts;
            // with nothing enabled at all it throws.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                    return ((IViewManager)this).ShowInputDialog(title, InputDialogTypes.Card, null, null, null);
                throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
            }
            // The tab map, the card-slider flag and the converted settings (FromApi) go to the
            // host together, and the answer is mapped like the plain input dialog's.
            return ConvertToV10Preview2InputResult(
                MainThreadDispatcher.Execute(
                    () => ViewManagerForApi.Instance.ShowExtendedNumericInputPopup(title,
                                                                                   hint,
                                                                                   inputTypeHints,
                                                                                   settings.EnableCardSlider,
                                                                                   settings.FromApi(),
                                                                                   okBtnText,
                                                                                   cancelBtnText)));
        }

        /// <summary>
        /// Показать сообщение mb.ShowOk
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        /// <param name="title">Заголовок сообщения</param>
        /// <param name="okBtnText">Текст кнопки Ок</param>
        public void ShowOkPopup(string title, string message, string okBtnText = null)
        {
            // Uses the Action overload of Show, so the popup's own return value is discarded.
            Show(mb => mb.ShowOk(message, title, okBtn: okBtnText));
        }

        /// <summary>
        /// Показать сообщение mb.Show с кнопкой Close
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        /// <param name="title">Заголовок сообщения</param>
        /// <param name="closeBtnText">Текст кнопки закрытия</param>
        public void ShowClosePopup(string title, string message, string closeBtnText = null)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.Close, closeBtn: closeBtnText));
        }

        /// <summary>
        /// Показать сообщение mb.ShowError
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        /// <param name="closeBtnText">Текст кнопки закрытия</param>
        public void ShowErrorPopup(string message, string closeBtnText = null)
        {
            Show(mb => mb.ShowError(message, closeBtn: closeBtnText));
        }

        /// <summary>
        /// Показать вопрос mb.ShowYesNo
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        /// <param name="title">Заголовок сообщения</param>
        /// <param name="yesBtnText">Текст кнопки Да</param>
        /// <param name="noBtnText">Текст кнопки Нет</param>
        /// <returns>true - Да; false - Нет</returns>
        public bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null)
        {
            return Show(mb => mb.ShowYesNo(message, title, yesBtn: yesBtnText, noBtn: noBtnText));
        }

        /// <summary>
        /// Показать вопрос mb.Show с кнопками OkCancel
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        /// <param name="title">Заголовок сообщения</param>
        /// <param name="okBtnText">Текст кнопки Ок</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        /// <returns>true - Ок; false - Отмена</returns>
        public bool ShowOkCancelPopup(string title, string message, string okBtnText = null, string cancelBtnText = null)
        {
            // Only DialogResult.Ok counts as true; every other result is false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel, okBtn: okBtnText, cancelBtn: cancelBtnText)) == DialogResult.Ok;
        }

        /// <summary>
        /// Показать вопрос mb.Show с кнопками RetryCancel
        /// </summary>
        /// <param name="title">Заголовок сообщения</param>
        /// <param name="message">Текст сообщения</param>
        /// <param name="retryBtnText">Текст кнопки Повторить</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        /// <returns>true - Повторить; false - Отмена</returns>
        public bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null)
        {
            // Only DialogResult.Retry counts as true; every other result is false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel, retryBtn: retryBtnText, cancelBtn: cancelBtnText)) == DialogResult.Retry;
        }

        /// <summary>
        /// Показать вопрос mb.Show с кнопками YesNoCancel
        /// </summary>
        /// <param name="title">Заголовок сообщения</param>
        /// <param name="message">Текст сообщения</param>
        /// <param name="yesBtnText">Текст кнопки Да</param>
        /// <param name="noBtnText">Текст кнопки Нет</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        /// <returns>true - Да; false - Нет; null - Отмена</returns>
        public bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null)
        {
            // Anything other than Yes or No, such as Cancel, falls to the default branch and
            // becomes null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel, yesBtn: yesBtnText, noBtn: noBtnText, cancelBtn: cancelBtnText)))
            {
                case DialogResult.Yes: return true;
                case DialogResult.No: return false;
                default: return null;
            }
        }

        /// <summary>
        /// Показать вопрос mb.Show с кнопками RetryIgnoreCancel
        /// </summary>
        /// <param name="title">Заголовок сообщения</param>
        /// <param name="message">Текст сообщения</param>
        /// <param name="retryBtnText">Текст кнопки Повторить</param>
        /// <param name="ignoreBtnText">Текст кнопки Игнорировать</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        /// <returns>true - Повторить; false - Игнорировать; null - Отмена</returns>
        public bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null, string ignoreBtnText = null, string cancelBtnText = null)
        {
            // Retry maps to true and Ignore to false; any other result, such as Cancel, becomes
            // null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel, retryBtn: retryBtnText, ignoreBtn: ignoreBtnText, cancelBtn: cancelBtnText)))
            {
                case DialogResult.Retry: return true;
                case DialogResult.Ignore: return false;
                default: return null;
            }
        }

        /// <summary>
        /// Показать клавиатуру mb.ShowKeyboard
        /// </summary>
        /// <param name="title">Заголовок окна</param>
        /// <param name="initialText">Начальный текст</param>
        /// <param name="isMultiline">Признак возможности многострочного ввода</param>
        /// <param name="maxLength">Максимальная длина вводимого текста</param>
        /// <param name="capitalize">Автонабор заглавными буквами</param>
        /// <param name="isPassword">Признак ввода пароля</param>
        /// <param name="okBtnText">Текст кнопки Ок</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        /// <returns>Введённый результат, либо null при отмене</returns>
        public string ShowKeyboard(
            string title,
            string initialText = "",
            bool isMultiline = true,
            int maxLength = int.MaxValue,
            bool capitalize = false,
            bool isPassword = false,
            string okBtnText = null,
            string cancelBtnText = null)
        {
            // The message box takes isMultiline before initialText, so the arguments are reordered
            // here relative to this method's parameters.
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// Показать клавиатуру mb.ShowExtendedKeyboardDialog
        /// </summary>
        /// <param name="title">Заголовок окна</param>
        /// <param name="initialText">Начальный текст</param>
        /// <param name="isMultiline">Признак возможности многострочного ввода</param>
        /// <param name="maxLength">Максимальная длина вводимого текста</param>
        /// <param name="capitalize">Автонабор заглавными буквами</param>
        /// <param name="isPassword">Признак ввода пароля</param>
        /// <param name="enableCardSlider">Признак возможности использования слайдера для считывания карточки</param>
        /// <param name="enableBarcode">Признак возможности использования сканера штрихкодов</param>
        /// <param name="okBtnText">Текст кнопки Ок</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        /// <returns>Результат ввода</returns>
        public IInputDialogResult ShowExtendedKeyboardDialog(
            string title,
            string initialText = "",
            bool isMultiline = true,
            int maxLength = int.MaxValue,
            bool capitalize = false,
            bool isPassword = false,
            bool enableCardSlider = false,
            bool enableBarcode = false,
            string okBtnText = null,
            string cancelBtnText = null)
        {
            // The keyboard dialog returns the host's input result type, so it goes through the
            // same conversion as the input dialogs.
            return
                ConvertToV10Preview2InputResult(
                    Show(
                        mb =>
                            mb.ShowExtendedKeyboardDialog(
                                title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode,
                                okBtnText, cancelBtnText)));
        }

        /// <summary>
        /// Показать формочку выбора дат mb.ShowDateNumpad
        /// </summary>
        /// <param name="selectedDate">Текущее значение даты</param>
        /// <param name="title">Заголовок формы</param>
        /// <param name="okBtnText">Текст кнопки Ок</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtnText = null, string cancelBtnText = null)
        {
            // Passes the date and button texts straight to the message box; the nullable result is
            // returned as the host gives it.
            return Show(mb => mb.ShowDateNumpadPopup(selectedDate, title, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// Показать диалог выбора даты
        /// </summary>
        /// <param name="selectedDate">Текущее значение даты</param>
        /// <param name="title">Заголовок формы</param>
        /// <param name="minDate">Минимальная дата</param>
        /// <param name="maxDate">Максимальная дата</param>
        /// <param name="okBtnText">Текст кнопки Ок</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        /// <returns>Выбранная дата</returns>
        public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
        {
            // This method does no range check of its own among selectedDate, minDate and maxDate;
            // they reach the message box as given.
            return Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// Показать диалог выбора даты и времени
        /// </summary>
        /// <param name="selectedDate">Текущее значение даты</param>
        /// <param name="title">Заголовок формы</param>
        /// <param name="minDate">Минимальная дата</param>
        /// <param name="maxDate">Максимальная дата</param>
        /// <param name="okBtnText">Текст кнопки Ок</param>
        /// <param name="cancelBtnText">Текст кнопки Отмена</param>
        /// <returns>Выбранная дата</returns>
        public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
        {
            // Same pass-through as the calendar popup, with no range check here of its own.
            return Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// Изменить сообщение в покрывале (только для ViewManager, созданного через конструктор ViewManager(Action&lt;string&gt;))
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        public void ChangeProgressBarMessage(string message)
        {
            // The null check runs before the disposal check, so a null message throws
            // ArgumentNullException even on a disposed instance.
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            CheckNotDisposed();
            // A background instance has a null callback, so this call does nothing; unlike the
            // dialogs it does not throw for background use.
            changeProgressBarMessage?.Invoke(message);
        }

        /// <summary>
        /// Предусмотреть навигацию на заказную в конце выполнения своей операции (покрывала прогресса)
        /// </summary>
        /// <param name="apiOrder">Заказ, на которую необходимо перейти</param>
        /// <remarks>
        /// Работает только для покрывала прогресса
        /// </remarks>
        public void NavigateToOrderAfterOperation(IOrder apiOrder)
        {
            // Argument validation comes before the disposal check, as in ChangeProgressBarMessage.
            if (apiOrder == null)
                throw new ArgumentNullException(nameof(apiOrder));
            CheckNotDisposed();
            // False for background instances and for those not created with
            // canNavigateAfterOperation = true.
            if (!CanNavigateAfterOperation)
            {
                throw new InvalidOperationException("Navigation after operation not supported.");
            }

            // With no active session the null-conditional yields null, so a missing session and a
            // missing user both fail here.
            var user = ServiceFactory.Instance.CurrentUser.ActiveSession?.User;
            if (user == null)
                throw new InvalidOperationException("Current logged user must be not null.");

            // The order is looked up by the API order's Id as the base order entity type; a null
            // result becomes EntityNotFoundException carrying that Id.
            var order = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(apiOrder.Id);
            if (order == null)
                throw new EntityNotFoundException(apiOrder.Id, typeof(IOrder));

            // Delivery orders are rejected before the status and permission checks run.
            if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity)
                throw new ConstraintViolationException("Navigation to delivery order is not supported.");

            // Order status and the user's access are checked before anything is recorded; if
            // either check throws, the earlier navigation target stays unchanged.
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // Only stores the target; the property is read outside this class.
            ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(order);
        }

        /// <summary>
        /// Shared path for every message-box popup: both checks run first, then func receives
        /// ViewManagerForApi.Instance.MessageBoxForApi inside the dispatcher's Execute, and its
        /// result is returned unchanged.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBoxBase, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();
            return MainThreadDispatcher.Execute(() => func(ViewManagerForApi.Instance.MessageBoxForApi));
        }

        private void Show(Action<IMessageBoxBase> action)
        {
            // Wraps the action in a function that returns Unit.Default, so void popups reuse the
            // same checks and dispatcher call.
            Show(mb =>
                 {
                     action(mb);
                     return Unit.Default;
                 });
        }

        /// <summary>
        /// The dialog's result as the API gives it (as V10's): a number, a card, or text for the
        /// keyboard, phone and barcode tabs; nothing (cancelled) or an unknown result is null.
        /// </summary>
        private static IInputDialogResult ConvertToV10Preview2InputResult(Brarovo.CashServer.Services.Api.IInputResult result)
        {
            // A null result matches none of the type patterns and falls to default. Phone and
            // barcode answers become StringInputDialogResult like keyboard text, so the caller
            // cannot tell them apart by result type.
            switch (result)
            {
                case Brarovo.CashServer.Services.Api.NumberInputResult number:
                    return new NumberInputDialogResult(number.Number);
                case Brarovo.CashServer.Services.Api.CardInputResult card:
                    return card.ToApi();
                case Brarovo.CashServer.Services.Api.StringInputResult text:
                    return new StringInputDialogResult(text.Result);
                case Brarovo.CashServer.Services.Api.PhoneInputResult phone:
                    return new StringInputDialogResult(phone.PhoneNumber);
                case Brarovo.CashServer.Services.Api.BarcodeInputResult barcode:
                    return new StringInputDialogResult(barcode.Barcode);
                default:
                    return null;
            }
        }
    }
}
