namespace IxteMex.Common
{
    /// <summary>
    /// What the common layer needs from the program that hosts it: the WPF front or the cash server.
    /// </summary>
    public interface IApplicationHelper
    {
        /// <summary>Path of the program's executable (or of the assembly that holds its resources).</summary>
        string FileName { get; }

        bool UseUiAutomationPeer { get; }

        /// <summary>Releases the single-instance mutex the program holds, if any.</summary>
        void CloseSingleInstanceMutex();

        void Shutdown();
    }
}
