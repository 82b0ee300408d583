/*
 * Declares how server code messages the user: error messages, warnings with an optional auto-close
 * timeout and reason, two-choice questions answered as bool, and a plain OK box.
 */
using System;

namespace Brarovo.CashServer.Services
{
    public interface IUserInteractionService
    {
        void SendErrorMessageAsync(string message);
        void SendErrorMessage(string message);
        void SendWarningMessage(string message, TimeSpan? autoCloseTimeout = null, string autoCloseReason = null);

        bool SendTrueFalseRequest(string title, string description, string trueResponseTitle, string falseResponseTitle);
        bool SendYesNoRequest(string title, string description, string yesResponseTitle = null, string noResponseTitle = null);
        /// <summary>
        /// Returns bool?, so a third outcome, null, is possible besides yes and no.
        /// </summary>
        bool? SendConfirmRequest();
        /// <summary>
        /// defaultResult is bool? and defaults to false when omitted.
        /// </summary>
        bool SendConfirmationWithTimeOut(string title, string description, string firstButtonText, string secondButtonText, string autoCloseReason, TimeSpan? autoCloseTimeout, bool? defaultResult = false);

        void ShowOk(string message, string title);
    }
}
