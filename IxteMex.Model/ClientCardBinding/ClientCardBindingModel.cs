/*
 * Holds a card track and an optional payments limit as read-only dependency properties, both set
 * once in the constructor. Each key is registered through RegisterReadOnly, so only the private
 * setters can write a value, while bindings and readers see only the public DependencyProperty
 * fields.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;

namespace IxteMex.Model.ClientCardBinding
{
	internal sealed class ClientCardBindingModel : ModelBase<ClientCardBindingModel>, IClientCardBindingModel
	{
		private static readonly DependencyPropertyKey CardTrackPropertyKey =
			RegisterReadOnly(o => o.CardTrack);
		public static readonly DependencyProperty CardTrackProperty =
			CardTrackPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey PaymentsLimitPropertyKey =
			RegisterReadOnly(o => o.PaymentsLimit);
		public static readonly DependencyProperty PaymentsLimitProperty =
			PaymentsLimitPropertyKey.DependencyProperty;

		public ClientCardBindingModel(string cardTrack, decimal? paymentsLimit)
		{
			// Only the card track must be non-null; a null paymentsLimit is accepted and stored as
			// is.
			if (cardTrack == null)
				throw new ArgumentNullException(nameof(cardTrack));

			CardTrack = cardTrack;
			PaymentsLimit = paymentsLimit;
		}

		public string CardTrack
		{
		    get => (string)GetValue(CardTrackProperty);
		    private set => SetValue(CardTrackPropertyKey, value);
		}

	    public decimal? PaymentsLimit
		{
			get => (decimal?)GetValue(PaymentsLimitProperty);
		    private set => SetValue(PaymentsLimitPropertyKey, value);
		}
	}
}
