using System;
using System.IO;
using System.Reflection.PortableExecutable;

namespace Brarovo.Framework.Windows.PortableExecutable
{
    /// <summary>
    /// A portable executable (.exe, .dll) read whole, with where its headers keep the checksum
    /// and the certificate table, the parts an Authenticode signature leaves out of what it signs.
    /// A file that is no PE image, or whose certificate table lies outside it, throws
    /// <see cref="InvalidOperationException"/>; a file that cannot be read, <see cref="IOException"/>.
    /// </summary>
    public sealed class PeFile
    {
        /// <summary>Where CheckSum stands in the optional header (the same in PE32 and PE32+).</summary>
        private const int CheckSumOffsetInOptionalHeader = 64;

        /// <summary>Index of the certificate (security) table among the optional header's data directories.</summary>
        private const int CertificateTableIndex = 4;

        public PeFile(string path)
        {
            Content = File.ReadAllBytes(path);
            PEHeaders headers;
            try
            {
                using (var stream = new MemoryStream(Content, false))
                {
                    headers = new PEHeaders(stream);
                }
            }
            catch (BadImageFormatException e)
            {
                throw new InvalidOperationException("Not a portable executable: " + path, e);
            }
            var optionalHeader = headers.PEHeader;
            if (optionalHeader == null)
                throw new InvalidOperationException("No optional header: " + path);

            // The optional header follows the PE signature (4 bytes) and the COFF header (20 bytes).
            var optionalHeaderOffset = headers.PEHeaderStartOffset;
            CheckSumOffset = optionalHeaderOffset + CheckSumOffsetInOptionalHeader;
            var directoriesOffset = optionalHeaderOffset + (optionalHeader.Magic == PEMagic.PE32Plus ? 112 : 96);
            CertificateTableEntryOffset = optionalHeader.NumberOfRvaAndSizes > CertificateTableIndex
                ? directoriesOffset + CertificateTableIndex * 8
                : -1;

            // The certificate table's "RVA" is a file offset: the table is not loaded with the image.
            var table = optionalHeader.CertificateTableDirectory;
            CertificateTableOffset = table.RelativeVirtualAddress;
            CertificateTableSize = table.Size;
            var optionalHeaderEnd = directoriesOffset + optionalHeader.NumberOfRvaAndSizes * 8;
            if (CertificateTableSize != 0 && (CertificateTableOffset < optionalHeaderEnd || CertificateTableSize < 0
                || (long)CertificateTableOffset + CertificateTableSize > Content.Length))
                throw new InvalidOperationException("The certificate table lies outside the file: " + path);
        }

        internal byte[] Content { get; }

        internal int CheckSumOffset { get; }

        /// <summary>The certificate table's data directory entry; -1 when the header has none.</summary>
        internal int CertificateTableEntryOffset { get; }

        internal int CertificateTableOffset { get; }

        internal int CertificateTableSize { get; }
    }
}
