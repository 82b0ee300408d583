using System;
using System.Text;
using System.Text.RegularExpressions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// Tells a read of a keyboard reader by the reader's mask or regular expression, and takes the
    /// card tracks out of it. A mask is the whole read as written, where '*' stands for any run of
    /// characters, '#' for one digit, and '\' makes the next character plain ("\*" is a star). A
    /// regular expression matches the whole read; its groups Track1, Track2 and Track3, where it
    /// has them, are the tracks. The mask notation is this framework's: no file of the project
    /// shows one.
    /// </summary>
    public static class TrackFilterMatcher
    {
        /// <summary>
        /// A standard swipe: track 1 between '%' and '?', track 2 between ';' and '?', track 3
        /// between ';' or '+' and '?', each of them optional but not all.
        /// </summary>
        public const string StandardSwipeRegex = @"^(?=.)(%(?<Track1>[^?]*)\?)?(;(?<Track2>[^?]*)\?)?([;+](?<Track3>[^?]*)\?)?$";

        private static readonly string[] TrackGroups = { "Track1", "Track2", "Track3" };

        /// <summary>Throws a <see cref="BrarovoException"/> when the mask can't be used.</summary>
        public static void ValidateMask(string mask)
        {
            MaskToRegex(mask);
        }

        /// <summary>Throws a <see cref="BrarovoException"/> when the expression can't be used.</summary>
        public static void ValidateRegex(string regex)
        {
            CreateRegex(regex);
        }

        /// <summary>The tracks of the read when it matches the mask, otherwise null.</summary>
        public static MagnetTrackData MatchMask(string mask, string read, ReaderDevice readerDevice)
        {
            return MaskToRegex(mask).IsMatch(read) ? SplitTracks(read, readerDevice) : null;
        }

        /// <summary>The tracks of the read when it matches the expression, otherwise null.</summary>
        public static MagnetTrackData MatchRegex(string regex, string read, ReaderDevice readerDevice)
        {
            var expression = CreateRegex(regex);
            var match = expression.Match(read);
            if (!match.Success || match.Index != 0 || match.Length != read.Length)
                return null;
            if (Array.TrueForAll(TrackGroups, name => expression.GroupNumberFromName(name) < 0))
                return SplitTracks(read, readerDevice);
            var tracks = Array.ConvertAll(TrackGroups, name => match.Groups[name].Success ? match.Groups[name].Value : string.Empty);
            return new MagnetTrackData(readerDevice, read, tracks[0], tracks[1], tracks[2], read);
        }

        /// <summary>
        /// Splits a read at the track sentinels ('%' track 1, ';' track 2 and then 3, '+' track 3,
        /// each closed by '?'). A read with no closed track is all track 2, as readers and scanners
        /// that send the bare number give it.
        /// </summary>
        public static MagnetTrackData SplitTracks(string read, ReaderDevice readerDevice)
        {
            var tracks = new string[3];
            var found = false;
            for (var i = 0; i < read.Length; i++)
            {
                var track = read[i] == '%' ? 0 : read[i] == ';' ? (tracks[1] == null ? 1 : 2) : read[i] == '+' ? 2 : -1;
                var end = track < 0 ? -1 : read.IndexOf('?', i + 1);
                if (end < 0)
                    continue;
                tracks[track] = read.Substring(i + 1, end - i - 1);
                found = true;
                i = end;
            }
            if (!found)
                tracks[1] = read;
            return new MagnetTrackData(readerDevice, read, tracks[0] ?? string.Empty, tracks[1] ?? string.Empty, tracks[2] ?? string.Empty, read);
        }

        private static Regex MaskToRegex(string mask)
        {
            if (string.IsNullOrEmpty(mask))
                throw new BrarovoException("The mask is empty.");
            var pattern = new StringBuilder("^");
            for (var i = 0; i < mask.Length; i++)
            {
                switch (mask[i])
                {
                    case '*':
                        pattern.Append(".*");
                        break;
                    case '#':
                        pattern.Append("[0-9]");
                        break;
                    case '\\':
                        if (++i == mask.Length)
                            throw new BrarovoException("The mask ends with '\\', which has no character to make plain.");
                        pattern.Append(Regex.Escape(mask[i].ToString()));
                        break;
                    default:
                        pattern.Append(Regex.Escape(mask[i].ToString()));
                        break;
                }
            }
            return new Regex(pattern.Append('$').ToString(), RegexOptions.Singleline);
        }

        private static Regex CreateRegex(string regex)
        {
            if (string.IsNullOrEmpty(regex))
                throw new BrarovoException("The regular expression is empty.");
            try
            {
                return new Regex(regex);
            }
            catch (ArgumentException ex)
            {
                throw new BrarovoException(ex.Message, ex);
            }
        }
    }
}
