namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>A card reader with its own driver.</summary>
    public sealed class PosReaderDevice : ReaderDevice
    {
    }
}
