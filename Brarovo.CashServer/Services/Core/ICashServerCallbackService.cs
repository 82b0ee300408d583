/*
 * Blocking UI callbacks the cash server raises toward the client: input and chooser dialogs, a
 * quantity changer, message popups and an on-screen keyboard. Methods with a return type hand the
 * user's answer straight back to the caller. Every button text parameter is optional and defaults
 * to null.
 */
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Core
{
	public interface ICashServerCallbackService
	{
		int ShowInputDialog(string title, string okBtnText = null, string cancelBtnText = null);

		/// <summary>
		/// The -1 default for selectedItemIndex falls outside every index of input.
		/// </summary>
		int ShowChooserPopup(string title, IList<string> input, int selectedItemIndex = -1, int columnsCount = 3,
			string closeBtnText = null);

		/// <summary>
		/// Each item carries its own bounds and starting quantity beside the overall minimum and
		/// maximum; the answer comes back as a read-only collection of ints.
		/// </summary>
		IReadOnlyCollection<int> ShowQuantityChangerPopup(string title,
            string text,
            int minimalQuantity,
            int maximalQuantity,
            IReadOnlyCollection<(string title, int minimalQuantity, int maximalQuantity, int quantity)> items,
			string okBtnText = null,
			string cancelBtnText = null
			);

		void ShowOkPopup(string title, string message, string okBtnText = null);
		void ShowClosePopup(string title, string message, string closeBtnText = null);
		void ShowErrorPopup(string message, string closeBtnText = null);
		bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null);

		bool ShowOkCancelPopup(string title, string message, string okBtnText = null,
			string cancelBtnText = null);

		bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null,
			string cancelBtnText = null);

		/// <summary>
		/// The nullable result gives three distinct values to match the three buttons, as
		/// ShowRetryIgnoreCancelPopup does too.
		/// </summary>
		bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null,
			string noBtnText = null, string cancelBtnText = null);

		bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null,
			string ignoreBtnText = null, string cancelBtnText = null);

		/// <summary>
		/// initialText defaults to an empty string rather than null, and the int.MaxValue default
		/// for maxLength sets no practical length limit.
		/// </summary>
		string ShowKeyboard(string title, string initialText = "", bool isMultiline = true,
			int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false,
			string okBtnText = null, string cancelBtnText = null);
	}
}
