using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarovo.Framework.Common.CardProcessor;
using log4net;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// The one card source of the keyboard-type readers: the swipes they type come out as its card
    /// roll events. <see cref="SearchMode"/> tells which readers it listens to besides the
    /// configured, enabled ones (the reader setup screens widen it while open and put it back).
    /// <see cref="KeyboardInputService"/> feeds it the keys of every keyboard; a read is the keys
    /// of one device with no pause longer than the reader's intercharacter timeout between them,
    /// told from typing by the reader's setup method.
    /// </summary>
    public sealed class KeyboardDriver : Processor, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(KeyboardDriver));

        /// <summary>
        /// The pause that ends a read of a reader that sets none: the one 005's HID waiter lock,
        /// a keyboard-type device too, takes between the characters of one message.
        /// </summary>
        private static readonly TimeSpan DefaultIntercharacterTimeout = TimeSpan.FromMilliseconds(150);

        private readonly object sync = new object();
        private readonly Dictionary<IntPtr, Read> reads = new Dictionary<IntPtr, Read>();

        /// <summary>Until when the keys the UI gets are a reader's: the pause after its last key.</summary>
        private DateTime readerTypingUntil;

        private KeyboardDriver()
        {
        }

        public static KeyboardDriver Instance { get; } = new KeyboardDriver();

        /// <summary>Which readers beyond the configured, enabled ones the driver takes swipes from.</summary>
        public ReaderDeviceSearchMode SearchMode { get; set; }

        /// <summary>
        /// Whether a reader is typing a read now (its last key came within the pause that ends a
        /// read): the keys the UI gets now are not the user's typing and are kept from it.
        /// </summary>
        public bool IsReaderTyping
        {
            get
            {
                lock (sync)
                {
                    return DateTime.UtcNow < readerTypingUntil;
                }
            }
        }

        /// <summary>Stops reading: the keyboards are no longer listened to and reads under way are dropped.</summary>
        public void Dispose()
        {
            KeyboardInputService.Instance.Stop();
            DropReads();
        }

        /// <summary>Drops the reads under way: the readers' settings may have changed.</summary>
        internal void DropReads()
        {
            lock (sync)
            {
                foreach (var read in reads.Values)
                    read.Timer.Dispose();
                reads.Clear();
            }
        }

        /// <summary>
        /// A key (not a modifier) of a keyboard device; <paramref name="reader"/> is the keyboard
        /// reader bound to the device, or null.
        /// </summary>
        internal void Process(IntPtr device, KeyboardReaderDevice reader, RawInputItem key)
        {
            if (!key.IsKeyDown || reader == null && SearchMode == ReaderDeviceSearchMode.None)
                return;
            var started = false;
            MagnetTrackData swipe = null;
            lock (sync)
            {
                Read read;
                if (!reads.TryGetValue(device, out read) || read.Reader != reader)
                {
                    read?.Timer.Dispose();
                    read = new Read(device, reader);
                    read.Timer = new Timer(_ => OnTimeout(device, read));
                    reads[device] = read;
                }
                read.Keys.Add(key);
                if (reader != null && reader.SetupMethod == ReaderDeviceSetupMethod.PrefixSuffix)
                    swipe = MatchPrefixSuffix(read, ref started);
                else if (reader != null && read.Keys.Count == 1)
                    started = read.Started = true;
                var pause = reader == null || reader.IntercharacterTimeout == 0 ? DefaultIntercharacterTimeout : TimeSpan.FromMilliseconds(reader.IntercharacterTimeout);
                if (read.Started || swipe != null)
                    readerTypingUntil = DateTime.UtcNow + pause;
                if (swipe == null)
                    read.Timer.Change(pause, Timeout.InfiniteTimeSpan);
                else
                    Reset(read);
            }
            if (started)
                OnCardRollStarted();
            if (swipe != null)
                Complete(swipe);
        }

        /// <summary>
        /// A read of a prefix and suffix reader starts once the keys begin with the prefix (keys
        /// before it are typing and dropped) and ends with the suffix; an empty suffix leaves the
        /// end to the timeout.
        /// </summary>
        private static MagnetTrackData MatchPrefixSuffix(Read read, ref bool started)
        {
            var prefix = KeyboardInputSerializer.Normalize(read.Reader.MaskedPrefix);
            var suffix = KeyboardInputSerializer.Normalize(read.Reader.MaskedSuffix);
            if (!read.Started)
            {
                while (read.Keys.Count > 0 && !IsStartOf(prefix, Serialized(read.Keys)))
                    read.Keys.RemoveAt(0);
                if (read.Keys.Count == 0 || Serialized(read.Keys).Length < prefix.Length)
                    return null;
                started = read.Started = true;
                read.PrefixLength = CountKeys(read.Keys, prefix.Length);
            }
            var data = read.Keys.Skip(read.PrefixLength).ToList();
            if (suffix.Length == 0 || !Serialized(data).EndsWith(suffix, StringComparison.Ordinal))
                return null;
            var suffixLength = CountKeys(Enumerable.Reverse(data), suffix.Length);
            return TrackFilterMatcher.SplitTracks(Text(data.Take(data.Count - suffixLength), read.Reader.CaseConversion), read.Reader);
        }

        /// <summary>Whether the keys typed so far are the prefix or its beginning, or begin with the whole prefix.</summary>
        private static bool IsStartOf(string prefix, string typed)
        {
            return typed.Length <= prefix.Length ? prefix.StartsWith(typed, StringComparison.Ordinal) : typed.StartsWith(prefix, StringComparison.Ordinal);
        }

        private static string Serialized(IEnumerable<RawInputItem> keys)
        {
            return string.Concat(keys.Select(x => x.Serialized));
        }

        /// <summary>How many of the keys, from the first, are written in the given length.</summary>
        private static int CountKeys(IEnumerable<RawInputItem> keys, int length)
        {
            var count = 0;
            foreach (var key in keys)
            {
                if (length <= 0)
                    break;
                length -= key.Serialized.Length;
                count++;
            }
            return count;
        }

        /// <summary>The pause after the last key ended the read: it is matched as a whole.</summary>
        private void OnTimeout(IntPtr device, Read read)
        {
            MagnetTrackData swipe;
            lock (sync)
            {
                Read current;
                if (!reads.TryGetValue(device, out current) || current != read || read.Keys.Count == 0)
                    return;
                swipe = Match(read);
                Reset(read);
                if (swipe == null && !read.Started)
                    return;
            }
            if (read.Reader == null)
            {
                // A standard swipe from a keyboard no reader is bound to, while readers are searched for.
                if (SearchMode == ReaderDeviceSearchMode.None)
                    return;
                var found = KeyboardInputService.Instance.AddFoundReader(device);
                if (found == null)
                    return;
                swipe = new MagnetTrackData(found, swipe.RawData, swipe.Track1, swipe.Track2, swipe.Track3, swipe.Secret);
                OnCardRollStarted();
            }
            if (swipe == null)
            {
                Log.InfoFormat("Read of {0} not matching its settings", read.Reader.Name);
                OnCardRollFailed(null);
                OnCardRollCompleted(false);
                return;
            }
            Complete(swipe);
        }

        private static MagnetTrackData Match(Read read)
        {
            if (read.Reader == null)
                return TrackFilterMatcher.MatchRegex(TrackFilterMatcher.StandardSwipeRegex, Text(read.Keys, ReaderDeviceCaseConversion.AutoDetect), null);
            var text = Text(read.Keys, read.Reader.CaseConversion);
            switch (read.Reader.SetupMethod)
            {
                case ReaderDeviceSetupMethod.MaskFilter:
                    return TrackFilterMatcher.MatchMask(read.Reader.Mask, text, read.Reader);
                case ReaderDeviceSetupMethod.RegexFilter:
                    return TrackFilterMatcher.MatchRegex(read.Reader.Regex, text, read.Reader);
                default:
                    // A prefix and suffix read with no suffix ends here: all after the prefix is the data.
                    return read.Started ? TrackFilterMatcher.SplitTracks(Text(read.Keys.Skip(read.PrefixLength), read.Reader.CaseConversion), read.Reader) : null;
            }
        }

        /// <summary>The characters typed (keys that type none left out), in the reader's case.</summary>
        private static string Text(IEnumerable<RawInputItem> keys, ReaderDeviceCaseConversion caseConversion)
        {
            var text = new string(keys.Where(x => x.Character.HasValue).Select(x => caseConversion == ReaderDeviceCaseConversion.NoConversion && x.CapsLock ? SwapCase(x.Character.Value) : x.Character.Value).ToArray());
            return caseConversion == ReaderDeviceCaseConversion.ToUpper ? text.ToUpperInvariant()
                : caseConversion == ReaderDeviceCaseConversion.ToLower ? text.ToLowerInvariant()
                : text;
        }

        /// <summary>What Caps Lock makes of a letter: a text box would have shown it so.</summary>
        private static char SwapCase(char c)
        {
            return char.IsUpper(c) ? char.ToLowerInvariant(c) : char.ToUpperInvariant(c);
        }

        private void Reset(Read read)
        {
            read.Timer.Dispose();
            reads.Remove(read.Device);
        }

        private void Complete(MagnetTrackData swipe)
        {
            Log.Info("Card read: " + swipe);
            OnCardRollSucceeded(swipe);
            OnCardRollCompleted(true);
        }

        /// <summary>The keys of one device since the last pause.</summary>
        private sealed class Read
        {
            public Read(IntPtr device, KeyboardReaderDevice reader)
            {
                Device = device;
                Reader = reader;
            }

            public IntPtr Device { get; }

            public KeyboardReaderDevice Reader { get; }

            public List<RawInputItem> Keys { get; } = new List<RawInputItem>();

            public Timer Timer { get; set; }

            /// <summary>Whether the read was told a reader's (card roll started raised).</summary>
            public bool Started { get; set; }

            /// <summary>How many of the keys are the prefix.</summary>
            public int PrefixLength { get; set; }
        }
    }
}
