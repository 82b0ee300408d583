// Part of the IpcServiceFramework stand-in: how requests and answers travel, as length-prefixed
// UTF-8 JSON messages on a stream.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace IpcServiceFramework
{
    public static class IpcWire
    {
        private const int MaxMessageLength = 256 * 1024 * 1024;

        public static async Task WriteAsync(Stream stream, JObject message, CancellationToken cancellationToken)
        {
            var body = Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None));
            await stream.WriteAsync(BitConverter.GetBytes(body.Length), 0, 4, cancellationToken).ConfigureAwait(false);
            await stream.WriteAsync(body, 0, body.Length, cancellationToken).ConfigureAwait(false);
            await stream.FlushAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>Reads one message; null when the other side closed the stream between messages.</summary>
        public static async Task<JObject> ReadAsync(Stream stream, CancellationToken cancellationToken)
        {
            var header = await ReadExactlyAsync(stream, 4, cancellationToken).ConfigureAwait(false);
            if (header == null)
                return null;
            var length = BitConverter.ToInt32(header, 0);
            if (length < 0 || length > MaxMessageLength)
                throw new InvalidDataException("Bad IPC message length " + length + ".");
            var body = await ReadExactlyAsync(stream, length, cancellationToken).ConfigureAwait(false)
                ?? throw new EndOfStreamException("The IPC message was cut short.");
            return JObject.Parse(Encoding.UTF8.GetString(body));
        }

        private static async Task<byte[]> ReadExactlyAsync(Stream stream, int count, CancellationToken cancellationToken)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = await stream.ReadAsync(buffer, read, count - read, cancellationToken).ConfigureAwait(false);
                if (n == 0)
                    return read == 0 ? null : throw new EndOfStreamException("The IPC message was cut short.");
                read += n;
            }

            return buffer;
        }
    }
}
