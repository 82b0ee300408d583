/*
 * Receives WPF key events through a single disposable handler.
 */
using System;
using System.Windows.Input;

namespace IxteMex.Controllers.Interfaces
{
	/// <summary>
	/// Контроллер клавиатуры
	/// </summary>
	public interface IKeyboardController : IDisposable
	{
		void HandleKeyPress(KeyEventArgs e);
	}
}
