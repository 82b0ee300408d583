/*
 * Implements the plugin view manager by forwarding dialogs and popups to a cash server callback
 * service found through remoting. The service is looked up once, on first use, and the result is
 * kept for the life of the object. Chooser, quantity changer, keyboard, input and message popups
 * are forwarded, some after argument checks. The permission, card, date, calendar, progress bar
 * and navigation members throw NotSupportedException without contacting the service. Both partial
 * declarations share the same lazily found service.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using Common;
    using IxteMexApiV10::IxteMex.Api.Data.Orders;
    using IxteMexApiV10::IxteMex.Api.Data.Security;
    using IxteMexApiV10::IxteMex.Api.Data.View;
    using Extensions;
    using IxteMex.Common;
    using Brarovo.Framework.Common.DependencyInjection;
    using Brarovo.CashServer.Services.Core;
    using IxteMexApiV10::IxteMex.Api.UI;
    using IxteMex.Api.Extensions;

    internal sealed partial class WindowsServiceViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        public IUser ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText = null)
        {
            // Both permission popups throw on every call, before any argument is examined.
            throw new NotSupportedException("Check permission popup is not supported in braratro Agent");
        }

        public IUser ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText = null)
        {
            throw new NotSupportedException("Check permission popup is not supported in braratro Agent");
        }

        public int ShowChooserPopup(
            string title,
            IList<string> input,
            int selectedItemIndex = -1,
            ButtonWidth buttonWidth = ButtonWidth.Auto,
            string closeBtnText = null)
        {
            // A null list is rejected before the service is contacted. An empty list returns -1,
            // the same value the default selection index uses, without showing anything.
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (input.Count == 0)
            {
                return -1;
            }

            // The button width enum is sent to the service as its integer value, and the chosen
            // index is returned unchanged.
            int result = CallbackService.ShowChooserPopup(title, input, selectedItemIndex, (int)buttonWidth, closeBtnText);
            return result;
        }

        public IReadOnlyCollection<int> ShowQuantityChangerPopup(
            string title,
            string text,
            int minimalQuantity,
            int maximalQuantity,
            IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items,
            string okBtnText = null,
            string cancelBtnText = null
            )
        {
            // The checks run in this order and stop at the first failure: title, text, overall
            // bounds, null items, empty items, then each item. A null text is allowed.
            if (String.IsNullOrWhiteSpace(title))
                throw new ArgumentOutOfRangeException("title", title, "Title cannot be null, empty or whitespace.");

            if (title.Length > 255)
                throw new ArgumentOutOfRangeException("title", title, "Title length must be less or equal to 255.");

            if (text != null && text.Length > 255)
                throw new ArgumentOutOfRangeException("text", text, "Text length must be less or equal to 255.");

            // Both overall bounds must lie in 0..1000 inclusive, and the minimal bound may equal
            // the maximal one. For example, 5 and 5 passes, while 6 and 5 throws at the next
            // check.
            if (minimalQuantity < 0 || minimalQuantity > 1000)
                throw new ArgumentOutOfRangeException("minimalQuantity", minimalQuantity, "Minimal quantity value must be >= 0 and <= 1000.");

            if (maximalQuantity < 0 || maximalQuantity > 1000)
                throw new ArgumentOutOfRangeException("maximalQuantity", maximalQuantity, "Maximal quantity value must be >= 0 and <= 1000.");

            if (minimalQuantity > maximalQuantity)
                throw new ArgumentOutOfRangeException("minimalQuantity", minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

            if (items == null)
                throw new ArgumentNullException("items");

            // An empty item list returns null without showing a popup. This check comes after the
            // bounds checks, so invalid bounds still throw when there are no items.
            if (items.Count == 0)
                return null;

            foreach (var i in items)
            {
                if (String.IsNullOrWhiteSpace(i.name))
                    throw new ArgumentOutOfRangeException("items", i.name, $"Item name cannot be null or empty.");

                if (i.name.Length > 255)
                    throw new ArgumentOutOfRangeException("items", i.name, "Item name length must be less or equal to 255.");

                // Item bounds are compared with the overall maximal quantity. For example, with
                // overall bounds 2..10, item bounds 0..10 pass and item bounds 0..12 throw at the
                // item's maximal check.
                if (i.minimalQuantity < 0 || i.minimalQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException("items", i.minimalQuantity, $"Minimal quantity value of item '{i.name}' must be >= 0 and <= {maximalQuantity}.");

                if (i.maximalQuantity < 0 || i.maximalQuantity > maximalQuantity)
                    throw new ArgumentOutOfRangeException("items", i.maximalQuantity, $"Maximal quantity value of item '{i.name}' must be >= 0 and <= {maximalQuantity}.");

                if (i.minimalQuantity > i.maximalQuantity)
                    throw new ArgumentOutOfRangeException("items", i.minimalQuantity, $"Minimal quantity value of item '{i.name}' must be <= {i.maximalQuantity}.");
            }

            // Each tuple is reordered to name, minimal, maximal, quantity before it is sent. The
            // service's collection is returned as is.
            var result = CallbackService.ShowQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity,
                items.Select(i => (i.name, i.minimalQuantity, i.maximalQuantity, i.quantity)).ToList(), okBtnText, cancelBtnText);
            return result;
        }

        public IInputDialogResult ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText = null, string cancelBtnText = null)
        {
            // Goes through ShowInputDialog, so it returns the number dialog result from the
            // callback service. Only the title and the button texts are forwarded.
            return ShowInputDialog(title, InputDialogTypes.Extended, null, okBtnText, cancelBtnText);
        }

        public void ShowOkPopup(string title, string message, string okBtnText = null)
        {
            // From here to ShowRetryIgnoreCancelPopup, each popup passes its arguments unchanged,
            // including null button texts, to the service method of the same name and returns its
            // answer as is.
            CallbackService.ShowOkPopup(title, message, okBtnText);
        }

        public void ShowClosePopup(string title, string message, string closeBtnText = null)
        {
            CallbackService.ShowClosePopup(title, message, closeBtnText);
        }

        public void ShowErrorPopup(string message, string closeBtnText = null)
        {
            CallbackService.ShowErrorPopup(message, closeBtnText);
        }

        public bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null)
        {
            return CallbackService.ShowYesNoPopup(title, message, yesBtnText, noBtnText);
        }

        public bool ShowOkCancelPopup(string title, string message, string okBtnText = null, string cancelBtnText = null)
        {
            return CallbackService.ShowOkCancelPopup(title, message, okBtnText, cancelBtnText);
        }

        public bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null)
        {
            return CallbackService.ShowRetryCancelPopup(title, message, retryBtnText, cancelBtnText);
        }

        public bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null)
        {
            return CallbackService.ShowYesNoCancelPopup(title, message, yesBtnText, noBtnText, cancelBtnText);
        }

        public bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null, string ignoreBtnText = null, string cancelBtnText = null)
        {
            return CallbackService.ShowRetryIgnoreCancelPopup(title, message, retryBtnText, ignoreBtnText, cancelBtnText);
        }

        public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, string okBtnText = null, string cancelBtnText = null)
        {
            // All arguments are passed through unchanged, including the int.MaxValue default
            // length. The text is returned as is, including null.
            var result = CallbackService.ShowKeyboard(title, initialText, isMultiline, maxLength, capitalize, isPassword, okBtnText, cancelBtnText);
            return result;
        }

        public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtnText = null, string cancelBtnText = null)
        {
            // The date, calendar and date-time popups, the progress bar message and the navigation
            // member all throw on every call.
            throw new NotSupportedException("Date numpad is not supported yet.");
        }

        public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
        {
            throw new NotSupportedException("Calendar popup is not supported yet.");
        }

        public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
        {
            throw new NotSupportedException("Date time popup is not supported yet.");
        }

        public void ChangeProgressBarMessage(string message)
        {
            throw new NotSupportedException("Change progress bar message is not supported.");
        }

        public void NavigateToOrderAfterOperation(IOrder order)
        {
            throw new NotSupportedException("Navigate to order after operation is not supported.");
        }

        /// <summary>
        /// Lazy runs the factory once and keeps its value. That value may be null if no callback
        /// service is registered at the time of the first lookup.
        /// </summary>
        private readonly Lazy<ICashServerCallbackService> lazy;

        /// <summary>
        /// The lookup does not run here, so the object can be created before the callback service
        /// is registered.
        /// </summary>
        public WindowsServiceViewManager()
        {
            lazy = new Lazy<ICashServerCallbackService>(() => RemotingHelper.GetAllRegisteredObjects<ICashServerCallbackService>().FirstOrDefault());
        }

        /// <summary>
        /// The helper is resolved from the container each time this property is read. Only the lazy
        /// factory reads it.
        /// </summary>
        private static IRemotingHelper RemotingHelper => DiHelper.Container.Resolve<IRemotingHelper>();

        /// <summary>
        /// The first access runs the remoting lookup, and every later access reuses its result.
        /// </summary>
        private ICashServerCallbackService CallbackService => lazy.Value;
    }
}

namespace IxteMex.Api.V10Preview2
{
    using System;
    using IxteMexApiV10::IxteMex.Api.Data.View;
    using IxteMexApiV10::IxteMex.Api.UI;
    using IxteMex.Api.Extensions;

    /// <summary>
    /// The input dialogs of <see cref="IViewManager"/> that the callback service can show: it reads a
    /// number or a text typed by staff, and no card or barcode.
    /// </summary>
    internal sealed partial class WindowsServiceViewManager
    {
        /// <summary>
        /// A number dialog for every type but a card alone (<see cref="InputDialogTypes.Extended"/>
        /// is how <see cref="ShowExtendedInputDialog"/> asks for it). The callback service takes no
        /// initial value.
        /// </summary>
        public IInputDialogResult ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
        {
            // The card check runs before the service is reached, so a card request throws even
            // when no callback service can be found.
            if (type == InputDialogTypes.Card)
                throw new NotSupportedException("Card input dialog is not supported in braratro Agent");

            // The service's answer is wrapped whatever its value. Unlike the keyboard dialog,
            // nothing here maps a cancelled input to null.
            return new NumberInputDialogResult(CallbackService.ShowInputDialog(title, okBtnText, cancelBtnText));
        }

        /// <summary>
        /// The callback service's keyboard; no card slider or barcode scanner reaches it. A cancelled
        /// keyboard (null text) gives no result.
        /// </summary>
        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue,
            bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false, string okBtnText = null, string cancelBtnText = null)
        {
            // Uses the same service call and argument order as ShowKeyboard.
            var text = CallbackService.ShowKeyboard(title, initialText, isMultiline, maxLength, capitalize, isPassword, okBtnText, cancelBtnText);
            // Any non-null text, including an empty string, becomes a StringInputDialogResult.
            return text == null ? null : new StringInputDialogResult(text);
        }
    }
}
