/*
 * Exposes two read-only values for a certificate: its balance as display text and an active flag.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCardCertificateInfoModel
    {
        string Balance { get; }
        bool IsActive { get; }
    }
}
