namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>How the input of a keyboard reader is told from typing.</summary>
    public enum ReaderDeviceSetupMethod
    {
        /// <summary>By the prefix and suffix the reader sends around the card data.</summary>
        PrefixSuffix,

        /// <summary>By a mask the whole input matches.</summary>
        MaskFilter,

        /// <summary>By a regular expression the whole input matches.</summary>
        RegexFilter
    }
}
