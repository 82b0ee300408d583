extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Extensions;
using IxteMex.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.UI;

namespace IxteMex.Api.V9
{
	/// <summary>
	/// The view manager of the service menu's plug-in buttons (written after V10's): the popups go
	/// through the cash server's callback service, which shows no order screens and checks no
	/// permissions.
	/// </summary>
	internal sealed class WindowsServiceViewManager : DisconnectableMarshalByRefObject, IViewManager
	{
		/// <summary>
		/// A number dialog for every type but a card alone. The callback service takes no initial value.
		/// </summary>
		public IInputDialogResult ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
		{
			if (type == InputDialogTypes.Card)
				throw new NotSupportedException("Card input dialog is not supported in braratro Agent");

			return new NumberInputDialogResult(CallbackService.ShowInputDialog(title, okBtnText, cancelBtnText));
		}

		public IUser ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
		{
			throw new NotSupportedException("Check permission popup is not supported in braratro Agent");
		}

		public IUser ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode checkMode, string cancelBtnText)
		{
			throw new NotSupportedException("Check permission popup is not supported in braratro Agent");
		}

		/// <summary>
		/// Returns the chosen index from the callback service, or -1 without showing anything when
		/// the list is empty.
		/// </summary>
		public int ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			if (input.Count == 0)
				return -1;

			// The button width crosses the callback boundary as its underlying int value.
			return CallbackService.ShowChooserPopup(title, input, selectedItemindex, (int)buttonWidth, closeBtnText);
		}

		/// <summary>
		/// Validates every argument before any popup is shown, as V10's does. Returns null for an
		/// empty item list.
		/// </summary>
		public IReadOnlyCollection<int> ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity,
			IReadOnlyCollection<(string Name, int Quantity, int MinQuantity, int MaxQuantity)> items, string okBtnText, string cancelBtnText)
		{
			if (string.IsNullOrWhiteSpace(title))
				throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null, empty or whitespace.");
			if (title.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");
			if (text != null && text.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");
			if (minimalQuantity < 0 || minimalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
			if (maximalQuantity < 0 || maximalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
			if (minimalQuantity > maximalQuantity)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

			if (items == null)
				throw new ArgumentNullException(nameof(items));
			if (items.Count == 0)
				return null;

			foreach (var item in items)
			{
				if (string.IsNullOrWhiteSpace(item.Name))
					throw new ArgumentOutOfRangeException(nameof(items), item.Name, "Item name cannot be null or empty.");
				if (item.Name.Length > 255)
					throw new ArgumentOutOfRangeException(nameof(items), item.Name, $"Item name length must be less or equal to {255}.");
				if (item.MinQuantity < 0 || item.MinQuantity > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.MinQuantity, $"Minimal quantity value of item '{item.Name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.MaxQuantity < 0 || item.MaxQuantity > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.MaxQuantity, $"Maximal quantity value of item '{item.Name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.MinQuantity > item.MaxQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.MinQuantity, $"Minimal quantity value of item '{item.Name}' must be <= {item.MaxQuantity}.");
			}

			return CallbackService.ShowQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity,
				items.Select(i => (i.Name, i.MinQuantity, i.MaxQuantity, i.Quantity)).ToList(), okBtnText, cancelBtnText);
		}

		/// <summary>
		/// The callback service shows number dialogs only: this is the number dialog.
		/// </summary>
		public IInputDialogResult ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
		{
			return ShowInputDialog(title, InputDialogTypes.Number, null, okBtnText, cancelBtnText);
		}

		private Brarovo.CashServer.Services.Core.ICashServerCallbackService CallbackService => lazy.Value;

		private static IRemotingHelper RemotingHelper => DiHelper.Container.Resolve<IRemotingHelper>();

		/// <summary>
		/// The first registered callback object is looked up once, on first use, and reused after that.
		/// </summary>
		private readonly Lazy<Brarovo.CashServer.Services.Core.ICashServerCallbackService> lazy
			= new Lazy<Brarovo.CashServer.Services.Core.ICashServerCallbackService>(
				() => RemotingHelper.GetAllRegisteredObjects<Brarovo.CashServer.Services.Core.ICashServerCallbackService>().FirstOrDefault());
	}
}
