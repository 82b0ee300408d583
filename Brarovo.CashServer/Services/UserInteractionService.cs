using System;
using Brarovo.Framework.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Controllers.Core;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// The operator dialogs the cash server's services ask for, shown by the front's message box
	/// (Controller.ViewManager.MessageBox); the cash server calls it only when not in service mode.
	/// </summary>
	internal sealed class UserInteractionService : IUserInteractionService
	{
		private static IxteMex.Common.Ui.MvcFramework.IMessageBox MessageBox => Controller.ViewManager.MessageBox;

		public void SendErrorMessageAsync(string message)
		{
			UiDispatcher.ExecuteAsync(() => MessageBox.ShowError(message));
		}

		public void SendErrorMessage(string message)
		{
			MessageBox.ShowError(message);
		}

		/// <summary>The message box shows no reason for closing by itself: autoCloseReason is not shown.</summary>
		public void SendWarningMessage(string message, TimeSpan? autoCloseTimeout = null, string autoCloseReason = null)
		{
			MessageBox.ShowWarning(message, autoCloseTimeout: autoCloseTimeout);
		}

		public bool SendTrueFalseRequest(string title, string description, string trueResponseTitle, string falseResponseTitle)
		{
			return MessageBox.ShowVariant1Variant2(description, title, trueResponseTitle, falseResponseTitle);
		}

		public bool SendYesNoRequest(string title, string description, string yesResponseTitle = null, string noResponseTitle = null)
		{
			return MessageBox.ShowYesNo(description, title, yesResponseTitle, noResponseTitle);
		}

		public bool? SendConfirmRequest()
		{
			return MessageBox.ShowConfirmSignature();
		}

		/// <summary>A dialog closed by its timeout answers defaultResult (false when that is null).</summary>
		public bool SendConfirmationWithTimeOut(string title, string description, string firstButtonText, string secondButtonText, string autoCloseReason, TimeSpan? autoCloseTimeout, bool? defaultResult = false)
		{
			var result = MessageBox.Show(description, title, MessageBoxButtons.YesNo, autoCloseTimeout: autoCloseTimeout,
				yesBtnText: firstButtonText, noBtnText: secondButtonText);
			if (result == DialogResult.Yes)
				return true;
			if (result == DialogResult.No)
				return false;
			return defaultResult ?? false;
		}

		public void ShowOk(string message, string title)
		{
			MessageBox.ShowOk(message, title);
		}
	}
}
