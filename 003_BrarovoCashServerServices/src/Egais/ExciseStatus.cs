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
	}
}
