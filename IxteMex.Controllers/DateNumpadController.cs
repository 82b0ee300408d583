/*
 * Closes a date numpad popup once a date is picked: the DateNumpadValueSelected event, subscribed
 * in the constructor, copies the typed date into the model and closes the popup with Ok.
 */
#pragma warning disable 1591

namespace IxteMex.Controllers
{
	using System.Windows;

	using IxteMex.Common.MessageBox;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Controllers.Core;
	using IxteMex.Controllers.Core.Interfaces;

	internal sealed class DateNumpadController : PopupController
	{
		#region Fields

		private readonly IDateNumpadModel model;

		#endregion Fields

		#region Ctors

        public DateNumpadController(IDateNumpadModel model, IPopup popup)
            : base(popup)
        {
            this.model = model;
            Events.DateNumpadValueSelected += Events_DateNumpadValueSelected;
        }

        #endregion Ctors

        #region Event handling methods

        private void Events_DateNumpadValueSelected(object sender, RoutedEventArgs e)
		{
			// The date is stored in DateSelected before the popup closes, so the model already
			// holds the chosen value when the Ok result comes back.
			model.DateSelected = model.ValueInput.DateValue;
			this.ClosePopup(DialogResult.Ok);
        }

        #endregion Event handling methods
    }
}
