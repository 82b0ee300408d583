namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// State reported by a device driver.
	/// </summary>
	public enum DeviceStateCode
	{
		Unknown,
		New,
		Stopped,
		Starting,
		Running,
		Paused,
		Stopping,
		Shutdown,
		RuntimeSetup,
		/// <summary>A device the host could not start or keep running.</summary>
		Failed,
		/// <summary>A device whose plug-in (factory) is not loaded or whose settings are corrupted.</summary>
		NotInstalled,
		// The states that API V9's device state converter names and no member above stands for.
		Registered,
		Added,
		Setup,
	}
}
