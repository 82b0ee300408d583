extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dia = IxteMexApiV7::IxteMex.Api.Data.View.InputDialogTypes;
using IInputResult = Brarovo.CashServer.Services.Api.IInputResult;
using InputDialogSettings = IxteMexApiV7::IxteMex.Api.UI.ExtendedInputDialogSettings;
using System.Reactive;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.MvcFramework;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V7 {
	using IxteMexApiV7::IxteMex.Api;
	[SuppressMessage("ReSharper", "inconsistentnaming")]
	[SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Local")]
	[SuppressMessage("ReSharper", "PossibleNullReferenceException")]
	internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IxteMexApiV7::IxteMex.Api.UI.IViewManager {
		[NotNull]
		private static IMainThreadDispatcher MainThreadDispatcher => Brarovo.Framework.Common.DependencyInjection.DiHelper.Container.Resolve<IMainThreadDispatcher>();

		// ReSharper disable once InconsistentNaming
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		private bool IsBackground { get; }
#endif

		/// <summary>
		/// A null progress callback marks this manager as serving a background operation. Every
		/// dialog method then refuses to run, and ChangeProgressBarMessage becomes a no-op.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		public PluginViewManager([CanBeNull] Action<string> changeProgressBarMessage) {
			this.changeProgressBarMessage = changeProgressBarMessage;
			IsBackground = changeProgressBarMessage == null;
		}

		private void CheckNotDisposed() {
			if (Disposed) {
				throw new ObjectDisposedException(nameof(PluginViewManager));
			}
		}
#endif

		/// <summary>
		/// A manager created without a progress callback belongs to a background operation, where
		/// showing dialogs is refused.
		/// </summary>
#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		private void CheckNotBackground() {
			if (IsBackground) throw new InvalidOperationException("It is background operation.");
		}

		[NotNull]
		IxteMexApiV7::IxteMex.Api.Data.View.IInputDialogResult IxteMexApiV7::IxteMex.Api.UI.IViewManager.ShowInputDialog(string title,
			IxteMexApiV7::IxteMex.Api.Data.View.InputDialogTypes type,
			int? initialValue) {
			#region contracts

			CheckNotDisposed();
			CheckNotBackground();
			// Only the card and the two numeric types are accepted. The exception message mentions
			// a single Number type, but both NumberZero and Number100 pass.
			if (type.NotIn(Dia.Card, Dia.NumberZero, Dia.Number100)) {
				throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");
			}
			#endregion

			return ConvertToV7InputResult(MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.MessageBoxForApi.ShowInput(
				title,
				EnumConverter.ConvertToInputTypes(type),
				initialValue,
				string.Empty)));
		}

		[CanBeNull]
		IxteMexApiV7::IxteMex.Api.Data.Security.IUser IxteMexApiV7::IxteMex.Api.UI.IViewManager.ShowCheckPermissionPopup([NotNull] string permissionCode, bool showConfirmPopupAnyway) {
			#region contracts

			CheckNotDisposed();
			CheckNotBackground();

			if (permissionCode == null) {
				throw new ArgumentNullException(nameof(permissionCode));
			}

			// Codes must match an existing permission exactly. An unknown code is an argument
			// error rather than a silent null result.
			Brarovo.Data.Permission permission = Brarovo.Data.Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);

			if (permission == null) {
				throw new ArgumentException($"Permission \"{permissionCode}\" not found.");
			}
			#endregion

			return MainThreadDispatcher.Execute(() => {
				var authResult =
					ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermission(permission, showConfirmPopupAnyway);

				// A null auth result, meaning the check was not passed, gives null. Otherwise the
				// authorising user is projected to the API type.
				return authResult == null ? null : new Data.Projector().CreateFrom(authResult.User);
			});
		}

		[CanBeNull]
		IxteMexApiV7::IxteMex.Api.Data.Security.IUser IxteMexApiV7::IxteMex.Api.UI.IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode) {
			#region contracts

			CheckNotDisposed();
			CheckNotBackground();

			if (permissionCodes == null) {
				throw new ArgumentNullException(nameof(permissionCodes));
			}

			if (permissionCodes.Length == 0) {
				throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));
			}

			// Duplicates are removed first so that the count check below compares unique codes
			// with unique permissions. Otherwise a code given twice would look like a missing
			// permission.
			permissionCodes = permissionCodes.Distinct().ToArray();

			Brarovo.Data.Permission[] permissions = Brarovo.Data.Permission.VALUES
				.Where(p => permissionCodes.Contains(p.Code))
				.ToArray();

			// If fewer permissions were found than unique codes were asked for, some codes do not
			// exist. The message lists exactly those codes, for example "Permissions not found: X,
			// Y".
			if (permissions.Length < permissionCodes.Length) {
				throw new ArgumentException("Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "), nameof(permissionCodes));
			}
			#endregion

			return MainThreadDispatcher.Execute(() => {
				var authResult = ViewManagerForApi.Instance.MessageBoxForApi.ShowCheckPermissions(permissions,
					showConfirmPopupAnyway,
					checkMode.ToBrarovoType());

				return authResult == null ? null : new Data.Projector().CreateFrom(authResult.User);
			});
		}

		int IxteMexApiV7::IxteMex.Api.UI.IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, IxteMexApiV7::IxteMex.Api.UI.ButtonWidth buttonWidth) {
			#region contracts

			CheckNotDisposed();
			CheckNotBackground();
			if (input == null) {
				throw new ArgumentNullException(nameof(input));
			}
			// An empty list returns -1 without showing anything, the same value a cancelled
			// chooser gives.
			if (input.Count == 0) return -1;
			#endregion

			// An out-of-range index, including a negative one, means no preselection rather than
			// an error.
			var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count ? null : input[selectedItemindex];

			var result = MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth));

			// The chosen string is mapped back to its position with IndexOf. If the list holds
			// duplicate strings, the first matching index is returned, not necessarily the one
			// picked. A cancelled chooser gives -1.
			return result == null ? -1 : input.IndexOf(result);
		}
#endif

#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		IReadOnlyCollection<int> IxteMexApiV7::IxteMex.Api.UI.IViewManager.ShowQuantityChangerPopup(string title,
			string text,
			int minimalQuantity,
			int maximalQuantity,
			IReadOnlyCollection<(string name, int quantityRange, int minimalQuantity, int maximalQuantity)> items) {

			#region contracts

			CheckNotDisposed();
			CheckNotBackground();
			if (string.IsNullOrWhiteSpace(title)) {
				throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
			}
			if (title.Length > 255) {
				throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");
			}
			if ((text != null) && (text.Length > 255)) {
				throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");
			}
			if ((minimalQuantity < 0) || (minimalQuantity > 1000)) {
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
			}
			if ((maximalQuantity < 0) || (maximalQuantity > 1000)) {
				throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
			}
			// After both bounds pass the 0..1000 check, they must also be ordered. For example,
			// 5..5 is allowed but 6..5 throws.
			if (minimalQuantity > maximalQuantity) {
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");
			}
			if (items == null) {
				throw new ArgumentNullException(nameof(items));
			}
			// An empty item list returns null without showing the popup. The title and quantity
			// checks above still apply, while null items throw instead.
			if (items.Count == 0) {
				return null;
			}
			foreach (var item in items) {
				if (string.IsNullOrWhiteSpace(item.name)) {
					throw new ArgumentOutOfRangeException(nameof(items), item.name, $"Item name cannot be null or empty.");
				}
				if (item.name.Length > 255) {
					throw new ArgumentOutOfRangeException(nameof(items), item.name, $"Item name length must be less or equal to {255}.");
				}
				// Each item's range must fall inside 0..maximalQuantity of the whole dialog. It is
				// not checked against minimalQuantity, so with a dialog range of 2..10, an item
				// range of 0..1 is still accepted.
				if ((item.minimalQuantity < 0) || (item.minimalQuantity > maximalQuantity)) {
					throw new ArgumentOutOfRangeException(nameof(items), item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");
				}
				if ((item.maximalQuantity < 0) || (item.maximalQuantity > maximalQuantity)) {
					throw new ArgumentOutOfRangeException(nameof(items), item.maximalQuantity, $"Maximal quantity value of item '{item.name}' must be >= 0 and <= {maximalQuantity}.");
				}
				if (item.minimalQuantity > item.maximalQuantity) {
					throw new ArgumentOutOfRangeException(nameof(items), item.minimalQuantity, $"Minimal quantity value of item '{item.name}' must be <= {item.maximalQuantity}.");
				}
			}
			#endregion

			return MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowPluginQuantityChangerPopup(title,
				text,
				minimalQuantity,
				maximalQuantity,
				items));
		}
#endif

#if REPEAT_OF_PluginViewManager
		// a repeat: the built copy stands in Controllers.cs
		IxteMexApiV7::IxteMex.Api.Data.View.IInputDialogResult IxteMexApiV7::IxteMex.Api.UI.IViewManager.ShowExtendedInputDialog(string title, string hint, IxteMexApiV7::IxteMex.Api.UI.ExtendedInputDialogSettings settings) {
			#region contracts
			CheckNotDisposed();
			CheckNotBackground();
			if (settings == null) {
				throw new ArgumentNullException(nameof(settings));
			}
			#endregion

			// Each enabled input type becomes one tab, keyed by its type, with its configured
			// title. The insertion order follows the numeric string, barcode, phone order used
			// here.
			var inputTypeHints = new Dictionary<InputTypes, string>();
			if (settings.EnableNumericString)
				inputTypeHints.Add(InputTypes.NumericString, settings.TabTitleNumericString);
			if (settings.EnableBarcode)
				inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
			if (settings.EnablePhone)
				inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);
			// If only the card slider is enabled, there are no tabs to show. The call falls back
			// to the plain card input dialog, which still runs its own disposed and background
			// checks. With nothing enabled at all, the call throws.
			if (inputTypeHints.Count == 0) {
				if (settings.EnableCardSlider) {
					return ((IxteMexApiV7::IxteMex.Api.UI.IViewManager)this).ShowInputDialog(title, Dia.Card, null);
				}
				throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
			}

			return ConvertToV7InputResult(MainThreadDispatcher.Execute(() => ViewManagerForApi.Instance.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider)));
		}

		public void ShowOkPopup(string title, string message) {
			Show(mb => mb.ShowOk(message, title));
		}

		public void ShowClosePopup(string title, string message) {
			Show(mb => mb.Show(message, title, MessageBoxButtons.Close));
		}

		public void ShowErrorPopup(string message) {
			Show(mb => mb.ShowError(message));
		}

		public bool ShowYesNoPopup(string title, string message) {
			return Show(mb => mb.ShowYesNo(message, title));
		}

		public bool ShowOkCancelPopup(string title, string message) {
			// Any result other than OK, including a closed dialog, counts as false.
			return Show(mb => mb.Show(message, title, MessageBoxButtons.OKCancel)) == DialogResult.OK;
		}

		public bool ShowRetryCancelPopup(string title, string message) {
			return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel)) == DialogResult.Retry;
		}

		public bool? ShowYesNoCancelPopup(string title, string message) {
			// Yes maps to true and No to false. Cancel and any other result map to null.
			switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel))) {
				case DialogResult.Yes:
					return true;
				case DialogResult.No:
					return false;
				default:
					return null;
			}
		}

		public bool? ShowRetryIgnoreCancelPopup(string title, string message) {
			// Retry maps to true and Ignore to false. Cancel and any other result map to null.
			switch (Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel))) {
				case DialogResult.Retry:
					return true;
				case DialogResult.Ignore:
					return false;
				default:
					return null;
			}
		}

		public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false) {
			return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));
		}

		public IxteMexApiV7::IxteMex.Api.Data.View.IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false) {
			return ConvertToV7InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode)));
		}

		public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title) {
			return Show(mb => mb.ShowDateNumpadPopup(selectedDate, title));
		}

		public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate) {
			return Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate));
		}

		public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate) {
			return Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate));
		}

		public void ChangeProgressBarMessage(string message) {
			#region contracts

			// Unlike the dialogs, this call is allowed for background operations. The null check
			// on the message comes before the disposed check.
			if (message == null) {
				throw new ArgumentNullException(nameof(message));
			}
			CheckNotDisposed();

			#endregion
			// ReSharper disable once PossibleNullReferenceException
			changeProgressBarMessage?.Invoke(message);
		}
#endif

		/// <summary>
		/// Every message-box style dialog goes through here. The disposed and background checks run
		/// first, and only then is the dialog marshalled onto the main interface thread, which
		/// blocks until it returns.
		/// </summary>
		private TResult Show<TResult>(Func<IMessageBoxBase, TResult> func) {
			CheckNotDisposed();
			CheckNotBackground();

			return MainThreadDispatcher.Execute(() => func(ViewManagerForApi.Instance.MessageBoxForApi));
		}

		/// <summary>
		/// This overload adapts a void dialog to the generic path by returning Unit.Default. Both
		/// overloads then share the same checks and dispatching.
		/// </summary>
		private void Show(Action<IMessageBoxBase> action) {
			Show(mb => { action(mb); return Unit.Default; });
		}
	}
}
