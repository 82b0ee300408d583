namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>How the letters a keyboard reader types are turned before parsing.</summary>
    public enum ReaderDeviceCaseConversion
    {
        NoConversion,
        ToUpper,
        ToLower,

        /// <summary>Undo the case the keyboard's Caps Lock state gave the reader's letters.</summary>
        AutoDetect
    }
}
