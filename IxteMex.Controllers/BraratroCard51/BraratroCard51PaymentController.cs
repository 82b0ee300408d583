/*
 * Popup controller for paying from a card. Its only logic fills the sum numpad with its maximum
 * value. It does this at once in the constructor when the model's SetExactSum flag is set, and
 * again whenever the set-exact-sum event fires.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers.BraratroCard51
{
	/// <summary>
	/// Контроллер Popup "Оплата с карты hallCard5"
	/// </summary>
	public sealed class BraratroCard51PaymentController : PopupController
	{
		private readonly IBraratroCard51PaymentModel model;

		internal BraratroCard51PaymentController(IBraratroCard51PaymentModel model, IPopup popup) : base(popup)
		{
			if(model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			this.model = model;

			// The handler is attached before the initial fill, but the constructor fills the sum
			// directly rather than through the event.
			Events.BraratroCard51PaymentSetExactSum += Events_BraratroCard51PaymentSetExactSum;
			if(model.SetExactSum)
			{
				SetExactSum();
			}
		}

		private void Events_BraratroCard51PaymentSetExactSum(object sender, RoutedEventArgs e)
		{
			SetExactSum();
		}

		private void SetExactSum()
		{
			// The exact sum is the numpad's MaxValue; for example, a maximum of 500 sets the field
			// to 500.
			model.SumNumpadState.SetValue(model.SumNumpadState.MaxValue);
		}
	}
}
