namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands
{
    /// <summary>A raw command a printer takes (such as a cash drawer pulse or a beep), offered in its settings.</summary>
    public sealed class PrinterRawCommandOption
    {
        /// <param name="bytesString">The command as the driver knows it: hex bytes ("1B 70 00 7F 7F") or a mode name ("GS v 0").</param>
        /// <param name="displayName">What the command does, for the settings screen.</param>
        /// <param name="isDefault">Whether the command is chosen when nothing else is.</param>
        public PrinterRawCommandOption(string bytesString, string displayName, bool isDefault)
        {
            Esc = bytesString;
            Caption = displayName;
            IsDefault = isDefault;
        }

        public string Esc { get; }

        public string Caption { get; }

        public bool IsDefault { get; }
    }
}
