namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>The card reader settings: which kind of reader and the settings of each kind.</summary>
    public interface ICardReaderConfig : IPOSCardReaderConfig, INonPOSCardReaderConfig
    {
        /// <summary>False until the reader has been set up.</summary>
        bool Configured { get; }

        bool IsPOSCardReader { get; }
    }
}
