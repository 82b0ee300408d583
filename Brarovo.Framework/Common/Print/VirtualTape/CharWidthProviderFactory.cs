using System.Globalization;

namespace Brarovo.Framework.Common.Print.VirtualTape
{
    public static class CharWidthProviderFactory
    {
        /// <summary>Every character takes one cell (a device that gets the text as it is, byte by byte).</summary>
        public static readonly ICharWidthProvider Monospace = new MonospaceProvider();

        /// <summary>Combining marks and format characters take no cell (they print over the character before); the rest one.</summary>
        public static readonly ICharWidthProvider DefaultCharWidthProvider = new DefaultProvider();

        private sealed class MonospaceProvider : ICharWidthProvider
        {
            public int GetWidth(char c) => 1;
        }

        private sealed class DefaultProvider : ICharWidthProvider
        {
            public int GetWidth(char c)
            {
                switch (CharUnicodeInfo.GetUnicodeCategory(c))
                {
                    case UnicodeCategory.NonSpacingMark:
                    case UnicodeCategory.EnclosingMark:
                    case UnicodeCategory.Format:
                        return 0;
                    default:
                        return 1;
                }
            }
        }
    }
}
