using System.Collections.Generic;

namespace Brarovo.Framework.Windows.PortableExecutable
{
    /// <summary>
    /// One entry (WIN_CERTIFICATE) of a PE file's certificate table.
    /// </summary>
    public sealed class PeCertificate
    {
        public PeCertificate(CertificateType certificateType, IReadOnlyList<byte> certificate)
        {
            CertificateType = certificateType;
            Certificate = certificate;
        }

        public CertificateType CertificateType { get; }

        /// <summary>The entry's bCertificate: what follows its 8-byte header.</summary>
        public IReadOnlyList<byte> Certificate { get; }
    }
}
