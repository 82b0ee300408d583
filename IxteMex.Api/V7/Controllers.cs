extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Cheques;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.View;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common.Core;
using IxteMex.Common.MessageBox;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using ModelInterfaces = IxteMex.Common.MvcFramework.ModelInterfaces;
using IUser = IxteMexApiV7::IxteMex.Api.Data.Security.IUser;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
	internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
	{
		/// <summary>
		/// The cash register may be null, and Print then sends the slip as a report instead of a
		/// receipt cheque.
		/// </summary>
#if REPEAT_OF_PluginPrinter
		// a repeat: the built copy stands in PluginPrinter.cs
		public PluginPrinter(ICashRegister cashRegister)
		{
			this.cashRegister = cashRegister;
		}

		public void Print(ReceiptSlip slip)
		{
			if (slip == null)
				throw new ArgumentNullException(nameof(slip));

			if (slip.Doc == null)
				throw new ArgumentException($"{slip.Doc} is null.", nameof(slip));

			// The argument checks run before the disposed check, so a null slip reports
			// ArgumentNullException even on a disposed printer.
			if (Disposed)
				throw new ObjectDisposedException(nameof(PluginPrinter));

			// Only the receipt-cheque path gets the standard print continuation; the report path's
			// result is not observed here.
			if (cashRegister == null) 
				Controller.PrintManager.PrintMarkupAsReport(slip.Doc);
			else 
				Controller.PrintManager.PrintReceiptCheque(cashRegister, slip.Doc)
					.ContinueWithStandardPrintContinuation();
		}
#endif
	}

	internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
	{
		/// <summary>
		/// A background manager may only change the progress bar message; every dialog and popup
		/// call throws InvalidOperationException.
		/// </summary>
		private bool IsBackground { get; }

		private readonly Action<string> changeProgressBarMessage;


		[Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
		public static PluginViewManager CreateInObsoleteWay()
		{
			return new PluginViewManager();
		}

		/// <summary>
		/// This constructor gives a foreground manager with no progress-bar callback, so
		/// ChangeProgressBarMessage does nothing.
		/// </summary>
		private PluginViewManager()
		{
			IsBackground = false;
		}

		public PluginViewManager(Action<string> changeProgressBarMessage)
		{
			this.changeProgressBarMessage = changeProgressBarMessage;
			// A null callback is what marks the manager as background, so passing null disables
			// all dialogs.
			IsBackground = changeProgressBarMessage == null;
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

		IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue)
		{
			CheckNotDisposed();
			CheckNotBackground();
			// StringNumbers is accepted here as well as Card and Number, though the exception text
			// names only the latter two.
			if (type.NotIn(InputDialogTypes.StringNumbers, InputDialogTypes.Card, InputDialogTypes.Number))
				throw new ArgumentOutOfRangeException("type", type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");

			return ConvertToV7InputResult(UiDispatcher.Execute(() => InvokeInputDialog(title, type, initialValue)));
		}

		IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway)
		{
			CheckNotDisposed();
			CheckNotBackground();
			if (permissionCode == null)
				throw new ArgumentNullException(nameof(permissionCode));

			// Codes are matched exactly against the known permission list; an unknown code throws
			// before any popup is shown.
			var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
			if (permission == null)
				throw new ArgumentException("Permission \"" + permissionCode + "\" not found.");

			return UiDispatcher.Execute(() =>
			{
				var data = Controller.ViewManager.MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway);
				// A null result means the check was not passed or was cancelled, and the caller
				// receives null rather than a user.
				if (data == null)
					return null;
				return new Projector().CreateFrom(data.User);
			});
		}

		IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode)
		{
			CheckNotDisposed();
			CheckNotBackground();
			if (permissionCodes == null)
				throw new ArgumentNullException(nameof(permissionCodes));
			if (permissionCodes.Length == 0)
				throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

			// Duplicates are removed first so that the count comparison below detects only codes
			// that do not exist.
			permissionCodes = permissionCodes.Distinct().ToArray();
			var permissions = Permission.VALUES
				.Where(p => permissionCodes.Contains(p.Code))
				.ToArray();
			// The codes are a set, so fewer matches than distinct codes means at least one code is
			// unknown; the message lists exactly those.
			if (permissions.Length < permissionCodes.Length)
				throw new ArgumentException("Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "), nameof(permissionCodes));

			return UiDispatcher.Execute(() =>
			{
				var data = Controller.ViewManager.MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType());
				if (data == null)
					return null;
				return new Projector().CreateFrom(data.User);
			});
		}

		int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth)
		{
			CheckNotDisposed();
			CheckNotBackground();
			if (input == null)
				throw new ArgumentNullException(nameof(input));
			// An empty list returns -1, the same value as a cancelled chooser, without opening any
			// popup.
			if (input.Count == 0)
				return -1;

			// An out-of-range index, negative included, opens the chooser with nothing preselected
			// rather than throwing.
			var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count ? null : input[selectedItemindex];

			var item = UiDispatcher.Execute(() =>
				Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int) buttonWidth)
			);

			if (item == null)
				return -1;
			// The index is found by value, so with duplicate strings the first equal entry's index
			// is returned.
			return input.IndexOf(item);
		}

		IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity,
			IReadOnlyCollection<(string Name, int RepresentedQuantity, int MinimalQuantity, int MaximalQuantity)> items)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (String.IsNullOrWhiteSpace(title))
				throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
			if (title.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");

			if (text != null && text.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");

			// Both bounds are limited to 0..1000; for example min 5 and max 3 passes these two
			// checks but fails the next one.
			if (minimalQuantity < 0 || minimalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
			if (maximalQuantity < 0 || maximalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
			if (minimalQuantity > maximalQuantity)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

			if (items == null)
				throw new ArgumentNullException(nameof(items));
			// An empty item list returns null without showing the popup, after the title and
			// bounds have already been validated.
			if (items.Count == 0)
				return null;

			foreach (var item in items)
			{
				if (String.IsNullOrWhiteSpace(item.Name))
					throw new ArgumentOutOfRangeException(nameof(items), item.Name, "Item name cannot be null or empty.");
				if (item.Name.Length > 255)
					throw new ArgumentOutOfRangeException(nameof(items), item.Name, $"Item name length must be less or equal to {255}.");

				// Item bounds are checked against the overall maximum only, not the overall
				// minimum, so an item range of 0..2 passes with minimalQuantity 5.
				if (item.MinimalQuantity < 0 || item.MinimalQuantity > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.MinimalQuantity,
						$"Minimal quantity value of item '{item.Name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.MaximalQuantity < 0 || item.MaximalQuantity > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.MaximalQuantity,
						$"Maximal quantity value of item '{item.Name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.MinimalQuantity > item.MaximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.MinimalQuantity,
						$"Minimal quantity value of item '{item.Name}' must be <= {item.MaximalQuantity}.");
			}

			return UiDispatcher.Execute(() =>
				Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items)
			);
		}

		IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (settings == null)
				throw new ArgumentNullException(nameof(settings));

			var inputTypeHints = new Dictionary<ModelInterfaces.InputTypes, string>();
			if (settings.EnableNumericString)
				inputTypeHints.Add(ModelInterfaces.InputTypes.String, settings.TabTitleNumericString);
			if (settings.EnableBarcode)
				inputTypeHints.Add(ModelInterfaces.InputTypes.Barcode, settings.TabTitleBarcode);
			if (settings.EnablePhone)
				inputTypeHints.Add(ModelInterfaces.InputTypes.Phone, settings.TabTitlePhone);

			// Card slider alone has no tab to show, so it falls back to the plain card input
			// dialog; with nothing enabled at all this throws.
			if (inputTypeHints.Count == 0)
			{
				if (settings.EnableCardSlider)
					return ((IViewManager) this).ShowInputDialog(title, InputDialogTypes.Card, null);

				throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
			}

			return ConvertToV7InputResult(UiDispatcher.Execute(() =>
				Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider)
			));
		}

		#region MessageBox

		#region Popups 

		public void ShowOkPopup(string title, string message)
		{
			Show(mb => mb.ShowOk(message, title));
		}

		/// <summary>
		/// Unlike ShowOkPopup, this passes explicit Ok buttons through the generic Show overload.
		/// </summary>
		public void ShowClosePopup(string title, string message)
		{
			Show(mb => mb.Show(message, title, MessageBoxButtons.Ok));
		}

		public void ShowErrorPopup(string message)
		{
			Show(mb => mb.ShowError(message));
		}

		#endregion

		#region Dialogs

		public bool ShowYesNoPopup(string title, string message)
		{
			return Show(mb => mb.ShowYesNo(message, title));
		}

		public bool ShowOkCancelPopup(string title, string message)
		{
			// Every result other than Ok, including closing the box, counts as false.
			return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel)) == DialogResult.Ok;
		}

		public bool ShowRetryCancelPopup(string title, string message)
		{
			return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel)) == DialogResult.Retry;
		}

		public bool? ShowYesNoCancelPopup(string title, string message)
		{
			switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel)))
			{
				case DialogResult.Yes: return true;
				case DialogResult.No: return false;
				// Cancel and any other result map to null, so callers must tell null apart from
				// false.
				default: return null;
			}
		}

		public bool? ShowRetryIgnoreCancelPopup(string title, string message)
		{
			switch (Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel)))
			{
				case DialogResult.Retry: return true;
				case DialogResult.Ignore: return false;
				default: return null;
			}
		}

		#endregion

		#region Other

		public string ShowKeyboard(string title, string initialText = "",
			bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false)
		{
			return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));
		}

		public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true,
			int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false,
			bool enableCardSlider = false, bool enableBarcode = false)
		{
			return ConvertToV7InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength,
				capitalize, isPassword, enableCardSlider, enableBarcode)));
		}

		public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title)
		{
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

		#endregion

		#endregion

		public void ChangeProgressBarMessage(string message)
		{
			// The null check runs before the disposed check, and background managers are allowed
			// here because this is their only channel.
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			CheckNotDisposed();
			// A foreground manager with no callback silently ignores the message.
			changeProgressBarMessage?.Invoke(message);
		}

		#region Auxiliary methods

		/// <summary>
		/// All message-box calls go through here so that the disposed and background checks run
		/// before dispatching to the UI thread.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in PluginViewManager.cs
		private TResult Show<TResult>(Func<IxteMex.Common.Ui.MvcFramework.IMessageBox, TResult> func)
		{
			CheckNotDisposed();
			CheckNotBackground();
			return UiDispatcher.Execute(() => func(Controller.ViewManager.MessageBox));
		}

		private void Show(Action<IxteMex.Common.Ui.MvcFramework.IMessageBox> action)
		{
			// Unit.Default stands in for a return value so that void actions can reuse the generic
			// path.
			Show(mb =>
			{
				action(mb);
				return Unit.Default;
			});
		}
#endif

		/// <summary>
		/// The input popup of the dialog's type (as V9's ShowInputDialog opens it).
		/// </summary>
		private static IInputResult InvokeInputDialog(string title, InputDialogTypes type, int? initialValue)
		{
			return IxteMex.Common.MvcFramework.ViewManagerForApi.Instance.ShowInputPopup(title, type.ToString(), initialValue);
		}

		/// <summary>
		/// The dialog's result as the plug-in sees it: a number, a card, or the entered text
		/// (phone and barcode tabs); nothing (cancelled) or an unknown result is null.
		/// </summary>
		private static IInputDialogResult ConvertToV7InputResult(IInputResult result)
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

		#endregion
	}
}
