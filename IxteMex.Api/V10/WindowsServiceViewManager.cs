/*
 * Implements the view manager by forwarding most popups to a callback service object found among
 * the remoting-registered objects. Permission checks, date and calendar pickers, progress messages
 * and order navigation throw NotSupportedException instead. The chooser and quantity changer check
 * their input and answer empty item lists locally, without reaching the callback service. The
 * callback service is looked up once per instance, on first use, and reused afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Api.V10
{
	internal sealed partial class WindowsServiceViewManager : DisconnectableMarshalByRefObject, IViewManager
	{
		/// <summary>
		/// Both permission popups throw NotSupportedException before looking at any argument, so
		/// callers never get a user back.
		/// </summary>
		public IUser ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText = null)
		{
			throw new NotSupportedException("Check permission popup is not supported in braratro Agent");
		}

		public IUser ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText = null)
		{
			throw new NotSupportedException("Check permission popup is not supported in braratro Agent");
		}

		public int ShowChooserPopup(string title, IList<string> input, int selectedItemIndex = -1, ButtonWidth buttonWidth = ButtonWidth.Auto, string closeBtnText = null)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			// An empty list returns -1 without reaching the callback service, so no popup appears.
			if (input.Count == 0)
				return -1;

			// ButtonWidth crosses to the callback service as its int value.
			return CallbackService.ShowChooserPopup(title, input, selectedItemIndex, (int)buttonWidth, closeBtnText);
		}

		public IReadOnlyCollection<int> ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity,
			IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items, string okBtnText = null, string cancelBtnText = null)
		{
			// Title is required and capped at 255 characters; text may be null but obeys the same
			// cap.
			if (string.IsNullOrWhiteSpace(title))
				throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null, empty or whitespace.");
			if (title.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");
			if (text != null && text.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");
			// Both overall bounds must lie in 0..1000 and minimal must not exceed maximal; for
			// example 5 and 3 pass the two range checks and fail at the ordering check.
			if (minimalQuantity < 0 || minimalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
			if (maximalQuantity < 0 || maximalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
			if (minimalQuantity > maximalQuantity)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

			// The null check runs before the empty check, so null throws while an empty collection
			// returns null with no popup.
			if (items == null)
				throw new ArgumentNullException(nameof(items));
			if (items.Count == 0)
				return null;

			foreach (var item in items)
			{
				if (string.IsNullOrWhiteSpace(item.name))
					throw new ArgumentOutOfRangeException(nameof(items), item.name, "Item name cannot be null or empty.");
				if (item.name.Length > 255)
					throw new ArgumentOutOfRangeException(nameof(items), item.name, $"Item name length must be less or equal to {255}.");
				// Each item's bounds are checked against the overall maximal quantity, not the
				// overall minimal; for example with overall 0..10, an item with bounds 2..12 fails
				// on its maximal value, and one with 8..4 fails the final ordering check.
				if (item.minimalQuantity < 0 || item.minimalQuantity > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.maximalQuantity < 0 || item.maximalQuantity > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.maximalQuantity, $"Maximal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.minimalQuantity > item.maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be <= {item.maximalQuantity}.");
			}

			// Each tuple is passed as name, minimal, maximal, then current quantity, which differs
			// from the order of the input tuple; the callback's result is returned as is.
			return CallbackService.ShowQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity,
				items.Select(i => (i.name, i.minimalQuantity, i.maximalQuantity, i.quantity)).ToList(), okBtnText, cancelBtnText);
		}

		/// <summary>
		/// Routes to ShowInputDialog with the Extended dialog type and a null third argument,
		/// forwarding the title and the button texts.
		/// </summary>
		public IInputDialogResult ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText = null, string cancelBtnText = null)
		{
			return ShowInputDialog(title, InputDialogTypes.Extended, null, okBtnText, cancelBtnText);
		}

		/// <summary>
		/// This and the following popups up to ShowKeyboard forward their arguments unchanged to
		/// the callback service, with no validation here, and return its answer.
		/// </summary>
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
		/// maxLength defaults to int.MaxValue and is forwarded as is, so no length limit is applied
		/// on this side.
		/// </summary>
		public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, string okBtnText = null, string cancelBtnText = null)
		{
			return CallbackService.ShowKeyboard(title, initialText, isMultiline, maxLength, capitalize, isPassword, okBtnText, cancelBtnText);
		}

		/// <summary>
		/// The date, calendar and date-time pickers all throw NotSupportedException whatever the
		/// arguments.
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

		/// <summary>
		/// Progress messages and post-operation order navigation throw NotSupportedException as
		/// well.
		/// </summary>
		public void ChangeProgressBarMessage(string message)
		{
			throw new NotSupportedException("Change progress bar message is not supported.");
		}

		public void NavigateToOrderAfterOperation(IOrder order)
		{
			throw new NotSupportedException("Navigate to order after operation is not supported.");
		}

		/// <summary>
		///     Ленивый сервис обратной связи для запросов к форме.
		/// </summary>
		private Brarovo.CashServer.Services.Core.ICashServerCallbackService CallbackService => lazy.Value;

		/// <summary>
		/// Resolves the helper from the DI container on every access; it is read only inside the
		/// lazy factory below.
		/// </summary>
		private static IRemotingHelper RemotingHelper => DiHelper.Container.Resolve<IRemotingHelper>();

		/// <summary>
		/// On first access to CallbackService the factory takes the first registered callback
		/// service object, or null when none is registered; Lazy caches that result, null included,
		/// for the life of this instance.
		/// </summary>
		private readonly Lazy<Brarovo.CashServer.Services.Core.ICashServerCallbackService> lazy
			= new System.Lazy<Brarovo.CashServer.Services.Core.ICashServerCallbackService>(
				() => RemotingHelper.GetAllRegisteredObjects<Brarovo.CashServer.Services.Core.ICashServerCallbackService>().FirstOrDefault());
	}
}
