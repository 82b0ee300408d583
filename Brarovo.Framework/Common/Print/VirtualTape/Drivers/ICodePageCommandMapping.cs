namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>The command (hex bytes) that switches a printer to a code page.</summary>
    public interface ICodePageCommandMapping
    {
        /// <summary>The number of the code page, as text ("866").</summary>
        string CodePage { get; }

        string Command { get; }
    }
}
