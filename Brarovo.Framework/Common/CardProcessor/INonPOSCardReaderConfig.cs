using System.Collections.Generic;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>The settings of a card reader that types into the keyboard input.</summary>
    public interface INonPOSCardReaderConfig
    {
        /// <summary>The key codes the reader sends before the card data.</summary>
        List<int> CardReaderPrefix { get; }

        /// <summary>The key codes the reader sends after the card data.</summary>
        List<int> CardReaderSuffix { get; }

        bool IsUnicode { get; }

        /// <summary>The longest time one read may take, in milliseconds.</summary>
        uint Timeout { get; }
    }
}
