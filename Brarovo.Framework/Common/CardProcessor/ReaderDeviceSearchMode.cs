namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>Which readers the keyboard driver takes input from besides the configured ones.</summary>
    public enum ReaderDeviceSearchMode
    {
        /// <summary>Only the configured, enabled readers.</summary>
        None,

        /// <summary>Also readers not configured yet and disabled ones (while readers are being set up).</summary>
        WithoutAssignmentAndDisabled
    }
}
