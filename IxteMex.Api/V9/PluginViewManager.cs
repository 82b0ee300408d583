extern alias IxteMexApiV9;
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMexApiV9::IxteMex.Api.Common.Security;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using IxteMex.Common;
using IxteMex.Common.MvcFramework;

#endregion

namespace IxteMex.Api.V9
{
    /// <summary>
    /// V9's view manager: the dialogs of V9's IViewManager, shown on the main thread through the
    /// front's view manager for the API (V10's calls; V9's interface has no message-box members).
    /// </summary>
    internal sealed class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            // The dispatcher is resolved from the container on every access, not cached.
            get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
        }

        /// <summary>The caller's progress callback; null for a background manager.</summary>
        private readonly Action<string> changeProgressBarMessage;

        private bool IsBackground { get; }

        /// <summary>
        /// Set for the single actions (a plug-in's UI operation, its menu button, the card-slide
        /// handler): only they may leave an order to navigate to after the operation.
        /// </summary>
        private bool SingleActionRestriction { get; }

        internal IScreenToNavigate ScreenToNavigateAfterOperation { get; set; }

        /// <summary>
        /// A foreground manager without a progress callback, for the device wrappers that have
        /// no operation to report on.
        /// </summary>
        [Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
        public static PluginViewManager CreateInObsoleteWay()
        {
            return new PluginViewManager();
        }

        private PluginViewManager()
        {
            IsBackground = false;
        }

        public PluginViewManager(Action<string> changeProgressBarMessage, bool singleActionRestriction = false)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            // A null progress callback is what marks this manager as background; every dialog
            // then throws through CheckNotBackground.
            IsBackground = changeProgressBarMessage == null;
            SingleActionRestriction = !IsBackground && singleActionRestriction;
        }

        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (type.NotIn(InputDialogTypes.Number, InputDialogTypes.Card, InputDialogTypes.NumberOrCard, InputDialogTypes.BarCode))
                throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");

            return ConvertToV9InputResult(
                MainThreadDispatcher.Execute(
                    () => ViewManagerForApi.Instance.ShowInputPopup(title, type.ToString(), initialValue, okBtnText: okBtnText, closeBtnText: cancelBtnText)));
        }

        IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));

            // The code must match a known permission exactly; an unknown code throws before any
            // popup is shown.
            var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
            if (permission == null)
                throw new ArgumentException("Permission \"" + permissionCode + "\" not found.");

            return MainThreadDispatcher.Execute(() =>
            {
                var authData = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermission(permission, showConfirmPopupAnyway, cancelBtn: cancelBtnText);
                // A cancelled popup gives no user.
                return authData == null ? null : new Data.Projector().CreateFrom(authData.User);
            });
        }

        IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode checkMode, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (permissionCodes == null)
                throw new ArgumentNullException(nameof(permissionCodes));
            if (permissionCodes.Length == 0)
                throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

            // Duplicates are removed first, so that the check below counts distinct codes.
            permissionCodes = permissionCodes.Distinct().ToArray();
            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            if (permissions.Length < permissionCodes.Length)
                throw new ArgumentException(
                    "Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "),
                    nameof(permissionCodes));

            return MainThreadDispatcher.Execute(() =>
            {
                var authData = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermissions(
                    permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType(), cancelBtnText);
                return authData == null ? null : new Data.Projector().CreateFrom(authData.User);
            });
        }

        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (input == null)
                throw new ArgumentNullException(nameof(input));

            // An empty list shows no popup and reports nothing chosen.
            if (input.Count == 0)
                return -1;

            // An index out of range opens the popup with nothing preselected.
            var selectedItem = (selectedItemindex < 0 || selectedItemindex >= input.Count) ? null : input[selectedItemindex];
            var result = MainThreadDispatcher.Execute(
                () => ViewManagerForApi.Instance.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth, closeBtnText));

            // The popup returns the chosen string: with duplicates, the first matching index.
            return result == null ? -1 : input.IndexOf(result);
        }

        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity,
            IReadOnlyCollection<(string Name, int Quantity, int MinQuantity, int MaxQuantity)> items, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (string.IsNullOrWhiteSpace(title))
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
            if (title.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title length must be less or equal to 255.");
            if (text?.Length > 255)
                throw new ArgumentOutOfRangeException(nameof(text), text, "Text length must be less or equal to 255.");
            if (minimalQuantity < 0 || minimalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, "Minimal quantity value must be >= 0 and <= 1000.");
            if (maximalQuantity < 0 || maximalQuantity > 1000)
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, "Maximal quantity value must be >= 0 and <= 1000.");
            if (minimalQuantity > maximalQuantity)
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            // No items: no popup, and no result.
            if (items.Count == 0)
                return null;

            // Each item's bounds lie within 0..maximalQuantity and are ordered.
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

            return MainThreadDispatcher.Execute(
                () => ViewManagerForApi.Instance.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity,
                    items, okBtnText, cancelBtnText));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
        {
            CheckNotDisposed();
            CheckNotBackground();

            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // Each enabled input gets its tab title.
            var inputTypeHints = new Dictionary<IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes, string>();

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
                inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Barcode, settings.TabTitleBarcode);
            if (settings.EnablePhone)
                inputTypeHints.Add(IxteMex.Common.MvcFramework.ModelInterfaces.InputTypes.Phone, settings.TabTitlePhone);

            // The card slider alone opens the plain card dialog; nothing enabled at all is an error.
            if (inputTypeHints.Count == 0)
            {
                if (settings.EnableCardSlider)
                    return ((IViewManager)this).ShowInputDialog(title, InputDialogTypes.Card, null, null, null);

                throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
            }

            return ConvertToV9InputResult(
                MainThreadDispatcher.Execute(
                    () => ViewManagerForApi.Instance.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider, settings.FromApi(), okBtnText, cancelBtnText)));
        }

        public void NavigateToOrderAfterOperation(IOrder apiOrder)
        {
            if (apiOrder == null)
                throw new ArgumentNullException(nameof(apiOrder));

            CheckNotDisposed();
            if (!SingleActionRestriction)
                throw new InvalidOperationException("Navigation after operation not supported.");

            var currentUser = ServiceFactory.Instance.CurrentUser.ActiveSession?.User;
            if (currentUser == null)
                throw new InvalidOperationException("Current logged user must be not null.");

            var brarovoOrder = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(apiOrder.Id);
            if (brarovoOrder == null)
                throw new EntityNotFoundException(apiOrder.Id, typeof(IOrder));

            // Delivery orders are refused even when they exist and are open.
            if (brarovoOrder is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity)
                throw new ConstraintViolationException("Navigation to delivery order is not supported.");

            // These checks may throw; then no screen is recorded.
            EditSessionWriter.CheckOrderStatusIsOpen(brarovoOrder.Status);
            EditSessionWriter.CheckOrderAccessPermissions(brarovoOrder, currentUser);

            ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(brarovoOrder);
        }

        private void CheckNotDisposed()
        {
            if (Disposed)
                throw new ObjectDisposedException(nameof(PluginViewManager));
        }

        private void CheckNotBackground()
        {
            if (IsBackground)
                throw new InvalidOperationException("It is background operation.");
        }

        /// <summary>
        /// The dialog's result as the plug-in sees it: a number, a card, or the entered text
        /// (phone and barcode tabs); nothing (cancelled) or an unknown result is null.
        /// </summary>
        private static IInputDialogResult ConvertToV9InputResult(IInputResult result)
        {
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
