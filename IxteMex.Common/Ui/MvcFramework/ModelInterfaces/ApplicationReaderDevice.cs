/*
 * Plain data holder pairing a reader device's display name with its identifier.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public class ApplicationReaderDevice
	{
		public string DeviceName { get; set; }

		public string DeviceId { get; set; }
	}
}
