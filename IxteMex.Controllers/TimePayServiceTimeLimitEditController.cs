/*
 * Controls the popup for entering a TimePay service time limit. OK with a value up to
 * CommonConstants.MaximumTimePayServiceDuration stores that value in the model's Length. A larger
 * value shows an error and leaves the popup open. The effective-time click stores null instead,
 * and both exits set Ok and close the popup.
 */
namespace IxteMex.Controllers {
	using System;
	using System.Windows;

	using Brarovo.Framework.Common;
	using IxteMex.Controllers.Core;
	using IxteMex.Controllers.Core.Interfaces;
	using IxteMex.Controllers.Interfaces;
	using IxteMex.Localization.Resources;

	using UI = IxteMex.Common.Ui;
	using ModelInterfaces = IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using Events = IxteMex.Common.Ui.MvcFramework.Events;

	/// <summary>
	/// Контроллер окна ввода ограничения времени TimePay-услуги.
	/// </summary>
	internal sealed class TimePayServiceTimeLimitEditController : PopupController {

		private readonly ModelInterfaces.ITimePayServiceTimeLimitEditModel model;

		public TimePayServiceTimeLimitEditController(ModelInterfaces.ITimePayServiceTimeLimitEditModel model, IPopup control) : base(control) {
			if (model == null) throw new ArgumentNullException("model");

			this.model = model;

			Events.TimePayServiceTimeLimitEditOk += this.Events_TimePayServiceTimeLimitEditOk;
			Events.TimePayServiceTimeLimitEditEffectiveTimeClick += this.Events_TimePayServiceTimeLimitEditEffectiveTimeClick;
		}

		private void Events_TimePayServiceTimeLimitEditOk(object sender, RoutedEventArgs args) {
			// A zero entry throws InvalidOperationException, so OK is expected to fire only once a
			// non-zero value is entered.
			if (this.model.InputValue.TimeSpanValue == TimeSpan.Zero) {
				throw new InvalidOperationException();
			}

			var value = this.model.InputValue.TimeSpanValue;

			// A value equal to the maximum is accepted; only a strictly larger one is rejected.
			if (value > CommonConstants.MaximumTimePayServiceDuration) {
				MessageBox.ShowError(OrderScreenLocalResources.MaxTimePayServiceTimeLimitMessage);
			} else {
				this.Exit(value);
			}
		}

		private void Events_TimePayServiceTimeLimitEditEffectiveTimeClick(object sender, RoutedEventArgs args) {
			this.Exit(null);
		}

		private void Exit(TimeSpan? result) {
			// Length and Ok are set before closing, so whoever reads the model after the popup
			// closes sees the result.
			this.model.Length = result;
			this.model.Ok = true;
			this.ClosePopup();
		}
	}
}
