namespace IxteMex.Api.Devices
{
    /// <summary>
    /// Stopped is the first member, so a default-initialized DeviceState reads as Stopped.
    /// </summary>
    internal enum DeviceState
    {
        /// <summary>
        /// Stopped.
        /// </summary>
        Stopped,

        /// <summary>
        /// Running.
        /// </summary>
        Running
    }
}
