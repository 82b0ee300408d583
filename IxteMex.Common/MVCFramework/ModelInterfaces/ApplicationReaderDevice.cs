namespace IxteMex.Common.MVCFramework.ModelInterfaces  {
	// Device model for application settings
	public class ApplicationReaderDevice {
		// Device name
		public string DeviceName { get; set; }

		// Device ID in the system
		public string DeviceId { get; set; }
	}
}
