using System;
using IxteMex.Api.Data.View;
using IxteMex.Api.UI;

namespace IxteMex.Api.V10
{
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
			if (type == InputDialogTypes.Card)
				throw new NotSupportedException("Card input dialog is not supported in braratro Agent");

			return new NumberInputDialogResult(CallbackService.ShowInputDialog(title, okBtnText, cancelBtnText));
		}

		/// <summary>
		/// The callback service's keyboard; no card slider or barcode scanner reaches it. A cancelled
		/// keyboard (null text) gives no result.
		/// </summary>
		public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue,
			bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false, string okBtnText = null, string cancelBtnText = null)
		{
			var text = CallbackService.ShowKeyboard(title, initialText, isMultiline, maxLength, capitalize, isPassword, okBtnText, cancelBtnText);
			return text == null ? null : new StringInputDialogResult(text);
		}
	}
}
