/*
 * Declares message box state: title, message, an optional auto-close timeout, a focus flag, and
 * content plus an automation ID for the left, middle and right buttons. The generic form adds a
 * result value for each button.
 */
using System;


namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IMessageBoxModel
	{
		string Title { get; set; }
		string Message { get; set; }
		bool SetKeyboadFocusToDefaultButton { get; set; }
		TimeSpan? AutoCloseTimeout { get; set; }
		string LeftButtonContent { get; set; }
		string MiddleButtonContent { get; set; }
		string RightButtonContent { get; set; }
		string LeftButtonAutoId { get; set; }
		string MiddleButtonAutoId { get; set; }
		string RightButtonAutoId { get; set; }
	}

	public interface IMessageBoxModel<TResult> : IMessageBoxModel
	{
		TResult LeftButtonResult { get; set; }
		TResult MiddleButtonResult { get; set; }
		TResult RightButtonResult { get; set; }
	}
}
