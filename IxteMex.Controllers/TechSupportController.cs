/*
 * Controls the tech support popup, which closes when Back, Enter, Pause or Escape is pressed. It
 * also closes itself with a Cancel result when any other popup is shown, listening on the view
 * manager from construction until dispose.
 */
namespace IxteMex.Controllers
{
	using System.Windows;
	using System.Windows.Input;

	using Common;
	using Common.Ui;
	using Core;
	using Core.Interfaces;

	using ModelInterfaces = IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

	using FrameworkLegacy = Brarovo.Framework.Common;

	/// <summary>
	/// Контроллер окна техподдержки в Front
	/// </summary>
	internal sealed class TechSupportController : PopupController, Interfaces.IKeyboardController
	{
		private readonly ModelInterfaces.ITechSupportModel model;

		#region Constructor

		public TechSupportController(ModelInterfaces.ITechSupportModel model, IPopup control)
			: base(control)
		{
			this.model = model;
			ViewManager.PopupShown += this.ViewManager_PopupShown;
		}

		#endregion

		#region Event Handlers

		private void ViewManager_PopupShown(object sender, PopupChangedEventArgs e)
		{
			// A popup whose view data context is a tech support model is ignored. For any other
			// popup this one hides its browser, and its close with Cancel is queued on the UI
			// dispatcher instead of running inside the PopupShown event.
			if (!(e.View.DataContext is ModelInterfaces.ITechSupportModel))
			{
				this.model.HideBrowser = true;
				FrameworkLegacy.UiDispatcher.ExecuteAsync(() =>
				{
				    ClosePopup((IxteMex.Common.MessageBox.DialogResult?) IxteMex.Common.MessageBox.DialogResult.Cancel);
				});
			}
		}

		#endregion;

		#region PopupController Members

		protected override void DisposeCore()
		{
			base.DisposeCore();
			// Unsubscribing from the static view manager event stops a disposed controller from
			// reacting to later popups.
			ViewManager.PopupShown -= this.ViewManager_PopupShown;
		}

		#endregion

		#region IKeyboardController Members

		public void HandleKeyPress(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Back:
				case Key.Enter:
				case Key.Pause:
				case Key.Escape:
					{
						this.ClosePopup();
						e.Handled = true;
						break;
					}
			}
		}

		#endregion;
	}
}
