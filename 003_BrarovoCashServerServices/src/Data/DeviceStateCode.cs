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
	}
}
