// Part of the AdvancedRpcLib stand-in: length-prefixed UTF-8 messages on a stream.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace AdvancedRpcLib.Utils
{
    public static class MessageFraming
    {
        private const int MaxMessageLength = 256 * 1024 * 1024;

        public static async Task WriteAsync(Stream stream, string message)
        {
            var body = Encoding.UTF8.GetBytes(message);
            await stream.WriteAsync(BitConverter.GetBytes(body.Length), 0, 4).ConfigureAwait(false);
            await stream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
            await stream.FlushAsync().ConfigureAwait(false);
        }

        /// <summary>Reads one message; null when the other side closed the stream between messages.</summary>
        public static async Task<string> ReadAsync(Stream stream)
        {
            var header = await ReadExactlyAsync(stream, 4).ConfigureAwait(false);
            if (header == null)
                return null;
            var length = BitConverter.ToInt32(header, 0);
            if (length < 0 || length > MaxMessageLength)
                throw new InvalidDataException("Bad RPC message length " + length + ".");
            var body = await ReadExactlyAsync(stream, length).ConfigureAwait(false) ?? throw new EndOfStreamException();
            return Encoding.UTF8.GetString(body);
        }

        private static async Task<byte[]> ReadExactlyAsync(Stream stream, int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = await stream.ReadAsync(buffer, read, count - read).ConfigureAwait(false);
                if (n == 0)
                    return read == 0 ? null : throw new EndOfStreamException("The RPC message was cut short.");
                read += n;
            }

            return buffer;
        }
    }
}
