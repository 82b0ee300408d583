namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>The settings of a card reader with its own (OPOS) driver.</summary>
    public interface IPOSCardReaderConfig
    {
        /// <summary>The OPOS service object of the reader.</summary>
        string ServiceObjectName { get; }
    }
}
