namespace Brarovo.CashServer.Services.Egais {
	/// <summary>
	///Alcohol excise status
	/// </summary>
	public enum ExciseStatus {
		/// <summary>
		///Opened
		/// </summary>
		Opened,

		/// <summary>
		///NotFound
		/// </summary>
		NotFound,

		/// <summary>
		///NoVolume
		/// </summary>
		NoVolume,

		/// <summary>
		///Deleted
		/// </summary>
		Deleted,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		ReceivedAlreadyRegistered,
		Received,
		Consumed,
		SendingToCheque,
		// The mark-sale statuses 017's EgaisPouringEventSettings maps to pouring event statuses.
		AcceptedSuccessfully,
		SentToEgaisServer,
		WaitingForOurCheckResult,
		WaitingForSending
	}
}
