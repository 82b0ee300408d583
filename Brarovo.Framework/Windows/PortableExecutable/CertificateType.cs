namespace Brarovo.Framework.Windows.PortableExecutable
{
    /// <summary>
    /// The wCertificateType of an entry of a PE file's certificate table (WIN_CERT_TYPE_*).
    /// </summary>
    public enum CertificateType : ushort
    {
        X509 = 1,

        /// <summary>WIN_CERT_TYPE_PKCS_SIGNED_DATA: the entry an Authenticode signature is kept in.</summary>
        Authenticode = 2,

        Reserved = 3,

        TerminalServerStackSigned = 4
    }
}
