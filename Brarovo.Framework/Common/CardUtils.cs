using System.Text.RegularExpressions;

namespace Brarovo.Framework.Common
{
    public static class CardUtils
    {
        /// <summary>A card number of any symbols: one or more, on one line.</summary>
        public static readonly Regex AnySymbolsRegex = new Regex("^.+$", RegexOptions.Compiled);

        private const char MaskChar = '*';

        /// <summary>
        /// A card track, card number, phone or other credential fit for a log: all but its last four
        /// characters are masked (all of it when it has four or fewer). Null stays null.
        /// </summary>
        public static string MaskCardTrack(string track)
        {
            if (string.IsNullOrEmpty(track))
                return track;
            const int visible = 4;
            if (track.Length <= visible)
                return new string(MaskChar, track.Length);
            return new string(MaskChar, track.Length - visible) + track.Substring(track.Length - visible);
        }
    }
}
