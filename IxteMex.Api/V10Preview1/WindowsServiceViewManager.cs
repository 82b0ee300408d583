/*
 * Serves plugin popups and keyboards in a host with no screen of its own by forwarding them to a
 * callback service found among registered remoting objects. That service is looked up once, on
 * first use, and then reused. Most methods forward directly; some check their arguments first, and
 * several throw NotSupportedException without reaching the service. The quantity changer checks
 * every argument and item before any remote call, so bad input never opens a popup.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Core;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class WindowsServiceViewManager : DisconnectableMarshalByRefObject, IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager
	{
		/// <summary>
		/// Created in the constructor; the lookup runs only when Value is first read, and its
		/// result, even null, is kept for this object's lifetime.
		/// </summary>
		private readonly Lazy<ICashServerCallbackService> lazy;

		/// <summary>
		/// Resolved from the container on every access, not cached here.
		/// </summary>
		private static IRemotingHelper RemotingHelper
		{
			get
			{
				return DiHelper.Container.Resolve<IRemotingHelper>();
			}
		}

		private ICashServerCallbackService CallbackService
		{
			get { return lazy.Value; }
		}

		public IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser ShowCheckPermissionPopup(string permissionCode,
			bool showConfirmPopupAnyway, string cancelBtnText = null)
		{
			throw new NotSupportedException("Check permission popup is not supported in braratro Agent");
		}

		public IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser ShowCheckPermissionsPopup(string[] permissionCodes,
			bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText = null)
		{
			throw new NotSupportedException("Check permission popup is not supported in braratro Agent");
		}

		/// <summary>
		/// The button width is sent as its integer value, since the callback service takes an int.
		/// </summary>
		public int ShowChooserPopup(string title, IList<string> input, int selectedItemIndex = -1, IxteMexApiV10Preview1::IxteMex.Api.UI.ButtonWidth buttonWidth = IxteMexApiV10Preview1::IxteMex.Api.UI.ButtonWidth.OneThird, string closeBtnText = null)
		{
			if (input == null) throw new ArgumentNullException("input");
			// An empty list gives -1 without reaching the callback service, so no service lookup
			// happens for it.
			if (input.Count == 0) return -1;
			return CallbackService.ShowChooserPopup(title, input, selectedItemIndex, (int)buttonWidth, closeBtnText);
		}

		public IReadOnlyCollection<int> ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items, string okBtnText = null, string cancelBtnText = null)
		{
			// The title must be non-blank and at most 255 characters, the text may be null but is
			// capped at 255, and both bounds must lie in 0..1000 with min <= max.
			if (string.IsNullOrWhiteSpace(title))
				throw new ArgumentOutOfRangeException("title", title, "Title cannot be null, empty or whitespace.");
			if (title.Length > 255)
				throw new ArgumentOutOfRangeException("title", title, $"Title length must be less or equal to {255}.");
			if (text != null && text.Length > 255)
				throw new ArgumentOutOfRangeException("text", text, $"Text length must be less or equal to {255}.");
			if (minimalQuantity < 0 || minimalQuantity > 1000)
				throw new ArgumentOutOfRangeException("minimalQuantity", minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
			if (maximalQuantity < 0 || maximalQuantity > 1000)
				throw new ArgumentOutOfRangeException("maximalQuantity", maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
			if (minimalQuantity > maximalQuantity)
				throw new ArgumentOutOfRangeException("minimalQuantity", minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");
			if (items == null) throw new ArgumentNullException("items");
			if (items.Count == 0) return null;

			// Item bounds are checked against the overall maximum: with maximalQuantity 10, an
			// item (min 2, max 12) is rejected, while (min 0, max 10) passes.
			foreach (var item in items)
			{
				if (string.IsNullOrWhiteSpace(item.name))
					throw new ArgumentOutOfRangeException("items", item.name, "Item name cannot be null or empty.");
				if (item.name.Length > 255)
					throw new ArgumentOutOfRangeException("items", item.name, $"Item name length must be less or equal to {255}.");
				if (item.minimalQuantity < 0 || item.minimalQuantity > maximalQuantity)
					throw new ArgumentOutOfRangeException("items", item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.maximalQuantity < 0 || item.maximalQuantity > maximalQuantity)
					throw new ArgumentOutOfRangeException("items", item.maximalQuantity, $"Maximal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.minimalQuantity > item.maximalQuantity)
					throw new ArgumentOutOfRangeException("items", item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be <= {item.maximalQuantity}.");
			}


			// The items are reordered from (name, quantity, min, max) to (name, min, max,
			// quantity) for the callback service, so a change on either side must keep this
			// mapping.
			return CallbackService.ShowQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity,
				items.Select(i => (i.name, i.minimalQuantity, i.maximalQuantity, i.quantity)).ToList(), okBtnText, cancelBtnText);
		}

		/// <summary>
		/// Reaches the callback service through ShowInputDialog, so a Card type check and the
		/// number dialog apply here too.
		/// </summary>
		public IxteMexApiV10Preview1::IxteMex.Api.Data.View.IInputDialogResult ShowExtendedInputDialog(string title, string hint, IxteMexApiV10Preview1::IxteMex.Api.UI.ExtendedInputDialogSettings settings, string okBtnText = null, string cancelBtnText = null)
		{
			return ShowInputDialog(title, InputDialogTypes.Extended, default(int?), okBtnText, cancelBtnText);
		}

		/// <summary>
		/// The callback service reads a number typed by staff: every type but a card alone gets its
		/// number dialog (Extended is how ShowExtendedInputDialog asks). It takes no initial value.
		/// </summary>
		public IInputDialogResult ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
		{
			// A Card request is rejected before the callback service is resolved, so no remote
			// lookup happens for it.
			if (type == InputDialogTypes.Card)
				throw new NotSupportedException("Card input dialog is not supported in braratro Agent");
			// Only the title and button texts reach the service; its answer is wrapped as a number
			// result.
			return new NumberInputDialogResult(CallbackService.ShowInputDialog(title, okBtnText, cancelBtnText));
		}

		/// <summary>
		/// The callback service's keyboard; no card slider or barcode scanner reaches it. A cancelled
		/// keyboard (null text) gives no result.
		/// </summary>
		public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false, string okBtnText = null, string cancelBtnText = null)
		{
			var text = CallbackService.ShowKeyboard(title, initialText, isMultiline, maxLength, capitalize, isPassword, okBtnText, cancelBtnText);
			return text == null ? null : new StringInputDialogResult(text);
		}

		public void ShowOkPopup(string title, string message, string okBtnText = null)
		{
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

		/// <summary>
		/// The button results come straight from the callback service with no mapping here,
		/// including the nullable results of the three-button popups.
		/// </summary>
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

		/// <summary>
		/// Unlike ShowExtendedKeyboardDialog, the raw text, null included, goes straight back to
		/// the caller.
		/// </summary>
		public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, string okBtnText = null, string cancelBtnText = null)
		{
			return CallbackService.ShowKeyboard(title, initialText, isMultiline, maxLength, capitalize, isPassword, okBtnText, cancelBtnText);
		}

		/// <summary>
		/// Each popup from here to the end throws before the callback service is touched, so
		/// calling one never triggers the service lookup.
		/// </summary>
		public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtnText = null, string cancelBtnText = null)
		{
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

		public void NavigateToOrderAfterOperation(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder order)
		{
			throw new NotSupportedException("Navigate to order after operation is not supported.");
		}

		/// <summary>
		/// Only prepares the lookup, so this object can be built before any callback service has
		/// been registered.
		/// </summary>
		public WindowsServiceViewManager()
		{
			lazy = new Lazy<ICashServerCallbackService>(() => RemotingHelper.GetAllRegisteredObjects<ICashServerCallbackService>().FirstOrDefault());
		}
	}
}
