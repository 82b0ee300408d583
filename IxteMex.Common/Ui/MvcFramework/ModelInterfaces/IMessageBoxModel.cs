/*
 * Declares message box content: title, message, focus and auto-close options, and text and
 * automation ids for left, middle and right buttons. The generic variant adds a result for each
 * button and a default result.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IMessageBoxModel {
        string Title { get; set; }
        string Message { get; set; }

        bool SetKeyboadFocusToDefaultButton { get; set; }

        /// <summary>
        /// Enable message box self close
        /// </summary>
        TimeSpan? AutoCloseTimeout { get; set; }
        string AutoCloseReason { get; set; }

        #region Nothing to change
        string LeftButtonContent { get; set; }
        string MiddleButtonContent { get; set; }
        string RightButtonContent { get; set; }
        string LeftButtonAutoId { get; set; }
        string MiddleButtonAutoId { get; set; }
        string RightButtonAutoId { get; set; }
        #endregion
    }

    /// <summary>
    /// TResult lets one model type serve boxes with any result type.
    /// </summary>
    public interface IMessageBoxModel<TResult> : IMessageBoxModel {
        TResult DefaultResult { get; set; }
        TResult LeftButtonResult { get; set; }
        TResult MiddleButtonResult { get; set; }
        TResult RightButtonResult { get; set; }
    }
}
