namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>A printer driver that sends bytes, and so switches the printer's code page by a command.</summary>
    public interface IByteStreamDriver
    {
        /// <summary>The command (hex bytes) that switches the printer to the code page, or empty when the driver knows none.</summary>
        string GetDefaultCharsetCommand(string codePage);
    }
}
