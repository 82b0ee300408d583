/*
 * Handles keys on the table schema: Pause raises the switch-to-additional-operations event and
 * marks the key handled, while every other key returns early and stays unhandled.
 */
namespace IxteMex.Controllers {
	using System.Windows.Input;

	using ModelInterfaces = IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using Events = IxteMex.Common.Ui.MvcFramework.Events;

	/// <summary>
	/// Контроллер управления на схеме столов.
	/// </summary>
	internal sealed class TablesNavigationController : Core.Controller, Interfaces.IKeyboardController {

		#region IKeyboardController members

		public void HandleKeyPress(KeyEventArgs e)
		{
			switch (e.Key) {
				case Key.Pause:
					Events.OnSwitchToAdditionalOperations(null);
					break;
				default:
					return;
			}

			e.Handled = true;
		}

		#endregion
	}
}
