namespace Brarovo.CashServer.Services.Data.Deliveries
{
	/// <summary>
	/// Values start at 1, so a default 0 is not a valid mode.
	/// </summary>
	public enum DeliveryTimerMode
	{
		CountUp = 1,
		CountDown = 2
	}

	/// <summary>
	/// NotChosen differs from Cancel: the dialog was confirmed without making a choice.
	/// </summary>
	public enum ChooserDialogResult
	{
		Ok,
		Cancel,
		NotChosen,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		Closed,
		// Members the V9 plug-in API maps (015 V9); numbered after the existing ones.
		Accept,
		Reject,
		InitialService
	}
}
