namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// A keyboard device the system reports.
    /// </summary>
    public interface IHardwareKeyboardDevice
    {
        string HardwareId { get; }

        string DeviceDescription { get; }

        /// <summary>Whether this hardware is the one a reader is bound to by its device id.</summary>
        bool IsConnectedTo(string deviceId);
    }
}
