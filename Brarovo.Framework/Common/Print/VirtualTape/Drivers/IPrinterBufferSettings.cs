namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>Whether a document is sent to the printer in parts no larger than its buffer.</summary>
    public interface IPrinterBufferSettings
    {
        bool BufferControlEnabled { get; }

        /// <summary>The size of the printer's buffer in bytes.</summary>
        int? MaxBufferSize { get; }
    }
}
