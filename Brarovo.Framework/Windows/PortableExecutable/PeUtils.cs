using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Brarovo.Framework.Windows.PortableExecutable
{
    /// <summary>
    /// The signatures a PE file carries in its certificate table, and the content they sign.
    /// </summary>
    public static class PeUtils
    {
        /// <summary>SHA-256, the digest Authenticode signs today.</summary>
        public static readonly HashAlgorithmName DefaultHashAlgorithmName = HashAlgorithmName.SHA256;

        /// <summary>PKCS #1 v1.5, the only padding <see cref="RSACryptoServiceProvider"/> verifies.</summary>
        public static readonly RSASignaturePadding DefaultRsaSignaturePadding = RSASignaturePadding.Pkcs1;

        /// <summary>
        /// The entries of the certificate table: each (WIN_CERTIFICATE) is its length (header
        /// included), revision and type, then the certificate, and the next starts on an 8-byte
        /// boundary. An entry whose length does not fit ends the table.
        /// </summary>
        public static IEnumerable<PeCertificate> ReadCertificates(PeFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            var content = file.Content;
            var offset = file.CertificateTableOffset;
            var end = offset + file.CertificateTableSize;
            while (end - offset >= 8)
            {
                var length = BitConverter.ToUInt32(content, offset);
                if (length < 8 || length > end - offset)
                    yield break;
                var type = (CertificateType)BitConverter.ToUInt16(content, offset + 6);
                yield return new PeCertificate(type, new ArraySegment<byte>(content, offset + 8, (int)length - 8));
                offset += (int)((length + 7) & ~7U);
            }
        }

        /// <summary>
        /// What an Authenticode signature signs: the file without its checksum, the certificate
        /// table's directory entry and the certificate table itself (so signing does not change it).
        /// </summary>
        public static byte[] GetHashableContent(PeFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            var content = file.Content;
            var excluded = new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(file.CheckSumOffset, 4) };
            if (file.CertificateTableEntryOffset >= 0)
                excluded.Add(new KeyValuePair<int, int>(file.CertificateTableEntryOffset, 8));
            if (file.CertificateTableSize > 0)
                excluded.Add(new KeyValuePair<int, int>(file.CertificateTableOffset, file.CertificateTableSize));
            using (var hashable = new MemoryStream(content.Length))
            {
                var position = 0;
                foreach (var range in excluded.OrderBy(x => x.Key))
                {
                    hashable.Write(content, position, range.Key - position);
                    position = range.Key + range.Value;
                }
                hashable.Write(content, position, content.Length - position);
                return hashable.ToArray();
            }
        }
    }
}
