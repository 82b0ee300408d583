extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Brarovo.CashServer.Services.Api;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMexApiV7::IxteMex.Api.Data.View;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers;
using IxteMex.Controllers.Core;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
	{
		/// <summary>
		/// A null callback marks the manager as serving a background operation. Every dialog method
		/// then throws, and only ChangeProgressBarMessage may still be called.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		public PluginViewManager(Action<string> changeProgressBarMessage)
		{
			this.changeProgressBarMessage = changeProgressBarMessage;
			IsBackground = changeProgressBarMessage == null;
		}
#endif

		/// <summary>
		/// The dispatcher is resolved from the container on every access rather than cached in a
		/// field.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs, PluginViewManager.cs
		private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

		private bool IsBackground { get; }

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

			// String is accepted here as well as Card and Number. All three go to the numeric
			// input popup.
			if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.String))
				throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");

			return ConvertToV7InputResult(MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowNumericInputPopup(
				title, (InputDialogTypes?) type, initialValue)));
		}

		IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (permissionCode == null)
				throw new ArgumentNullException(nameof(permissionCode));

			// Lookup is by exact, case-sensitive code. An unknown code throws before any dialog is
			// shown.
			Permission permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
			if (permission == null)
				throw new ArgumentException($"Permission \"{permissionCode}\" not found.");

			return MainThreadDispatcher.Execute(() =>
			{
				var data = ((IViewManagerBase) Controller.ViewManager).MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway);
				// A null result means no user passed the check, for example because the popup was
				// dismissed. Callers get null instead of a user.
				if (data == null)
					return null;

				return new Projector().CreateFrom(data.User);
			});
		}

		IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway,
			PermissionsCheckMode checkMode)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (permissionCodes == null)
				throw new ArgumentNullException(nameof(permissionCodes));

			if (permissionCodes.Length == 0)
				throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

			// Duplicates are removed before the length comparison below. Otherwise {"A","A"} would
			// match one permission, give 1 < 2, and be reported as missing with an empty list.
			permissionCodes = permissionCodes.Distinct().ToArray();

			Permission[] permissions =
				Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
			// Fewer matches than distinct codes means some codes are unknown. The message lists
			// only those, via Except.
			if (permissions.Length < permissionCodes.Length)
				throw new ArgumentException(
					"Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "),
					nameof(permissionCodes));

			return MainThreadDispatcher.Execute(() =>
			{
				var data = ((IViewManagerBase) Controller.ViewManager).MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway,
					checkMode.ToBrarovoType());
				if (data == null)
					return null;

				return new Projector().CreateFrom(data.User);
			});
		}

		int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex,
			ButtonWidth buttonWidth)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (input == null)
				throw new ArgumentNullException(nameof(input));

			// An empty list returns -1 without opening a popup, the same value as a cancelled
			// choice.
			if (input.Count == 0)
				return -1;

			// An index outside [0, Count) opens the popup with nothing preselected instead of
			// throwing.
			string selectedItem = (selectedItemindex < 0 || selectedItemindex >= input.Count)
				? null
				: input[selectedItemindex];

			string result = MainThreadDispatcher.Execute(() =>
				Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int) buttonWidth));
			if (result == null)
				return -1;

			// The popup returns the chosen string, so it is mapped back with IndexOf. With
			// duplicate strings the first index wins, e.g. {"a","b","a"} gives 0 for either "a".
			return input.IndexOf(result);
		}
#endif

#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity,
			int maximalQuantity, IReadOnlyCollection<ValueTuple<string, int, int, int>> items)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (string.IsNullOrWhiteSpace(title))
				throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");

			if (title.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(title), title,
					$"Title length must be less or equal to {255}.");

			if (text != null && text.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");

			if (minimalQuantity < 0 || minimalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity,
					$"Minimal quantity value must be >= 0 and <= {1000}.");

			if (maximalQuantity < 0 || maximalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity,
					$"Maximal quantity value must be >= 0 and <= {1000}.");

			if (minimalQuantity > maximalQuantity)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity,
					$"Minimal quantity value must be <= {maximalQuantity}.");

			if (items == null)
				throw new ArgumentNullException(nameof(items));

			// An empty item list returns null without showing the popup.
			if (items.Count == 0)
				return null;

			// Each tuple is (name, Item2, item minimum, item maximum). Only the name and the two
			// bounds are checked. Both bounds must lie within [0, maximalQuantity], not within the
			// dialog minimum.
			foreach (ValueTuple<string, int, int, int> item in items)
			{
				if (string.IsNullOrWhiteSpace(item.Item1))
					throw new ArgumentOutOfRangeException(nameof(items), item.Item1, "Item name cannot be null or empty.");

				if (item.Item1.Length > 255)
					throw new ArgumentOutOfRangeException(nameof(items), item.Item1,
						$"Item name length must be less or equal to {255}.");

				if (item.Item3 < 0 || item.Item3 > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.Item3,
						$"Minimal quantity value of item '{item.Item1}' must be >= 0 and <= {maximalQuantity}.");

				if (item.Item4 < 0 || item.Item4 > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.Item4,
						$"Maximal quantity value of item '{item.Item1}' must be >= 0 and <= {maximalQuantity}.");

				if (item.Item3 > item.Item4)
					throw new ArgumentOutOfRangeException(nameof(items), item.Item3,
						$"Minimal quantity value of item '{item.Item1}' must be <= {item.Item4}.");
			}

			return MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items));
		}
#endif

#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (settings == null)
				throw new ArgumentNullException(nameof(settings));

			var inputTypeHints = new Dictionary<InputTypes, string>();
			if (settings.EnableNumericString)
				inputTypeHints.Add(InputTypes.NumericString, settings.TabTitleNumericString);
			if (settings.EnableBarcode)
				inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
			if (settings.EnablePhone)
				inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);

			// If no tab-based input type is enabled, the card slider alone falls back to the plain
			// card dialog. With neither, the call fails.
			if (inputTypeHints.Count == 0)
			{
				if (settings.EnableCardSlider)
					return ((IViewManager) this).ShowInputDialog(title, InputDialogTypes.Card);

				throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
			}

			return ConvertToV7InputResult(MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title,
				hint, inputTypeHints, settings.EnableCardSlider)));
		}

		public void ShowOkPopup(string title, string message) => Show(mb => mb.ShowOk(message, title));

		public void ShowClosePopup(string title, string message)
			=> Show(mb => mb.Show(message, title, MessageBoxButtons.Close));

		public void ShowErrorPopup(string message) => Show(mb => mb.ShowError(message));

		public bool ShowYesNoPopup(string title, string message) => Show(mb => mb.ShowYesNo(message, title));

		public bool ShowOkCancelPopup(string title, string message)
			=> Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel)) == DialogResult.Ok;

		public bool ShowRetryCancelPopup(string title, string message)
			=> Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel)) == DialogResult.Retry;
#endif

		/// <summary>
		/// Yes maps to true, No to false, and Cancel or any other result to null.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		public bool? ShowYesNoCancelPopup(string title, string message) =>
			Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel)) switch
			{
				DialogResult.Yes => true,
				DialogResult.No => false,
				_ => null
			};
#endif

		/// <summary>
		/// Retry maps to true, Ignore to false, and anything else to null.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		public bool? ShowRetryIgnoreCancelPopup(string title, string message) =>
			Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel)) switch
			{
				DialogResult.Retry => true,
				DialogResult.Ignore => false,
				_ => null
			};

		public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true,
			int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false)
			=> Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));

		public IInputDialogResult ShowExtendedKeyboardDialog(
			string title,
			string initialText = "",
			bool isMultiline = true,
			int maxLength = int.MaxValue,
			bool capitalize = false,
			bool isPassword = false,
			bool enableCardSlider = false,
			bool enableBarcode = false)
			=> ConvertToV7InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title,
				isMultiline, initialText,
				maxLength,
				capitalize, isPassword, enableCardSlider, enableBarcode)));

		public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title)
			=> Show(mb => mb.ShowDateNumpadPopup(selectedDate, title));

		public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate)
			=> Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate));

		public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate)
			=> Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate));
#endif

		/// <summary>
		/// This method skips the background check because it is the one call meant for background
		/// operations.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		public void ChangeProgressBarMessage(string message)
		{
			// The null check comes before the disposed check, so a null message throws
			// ArgumentNullException even after disposal.
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			CheckNotDisposed();
			// For a UI-bound manager the callback is non-null. A background one has none (its null
			// callback is what marks it background), so the message is then dropped.
			changeProgressBarMessage?.Invoke(message);
		}
#endif

		/// <summary>
		/// All message box dialogs pass through here, so each one checks disposal and background
		/// state and then runs on the main thread.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in PluginViewManager.3.cs
		private TResult Show<TResult>(Func<IMessageBox, TResult> func)
		{
			CheckNotDisposed();
			CheckNotBackground();

			return MainThreadDispatcher.Execute(() => func(((IViewManagerBase) Controller.ViewManager).MessageBox));
		}

		private void Show(Action<IMessageBox> action)
		{
			// This adapts the void action to the generic overload by returning Unit.
			Show(mb =>
			{
				action(mb);
				return Unit.Default;
			});
		}
#endif
	}
}
