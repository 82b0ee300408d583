/*
 * The certificate balance as text, and whether the certificate is active.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	public interface IBraratroCardCertificateInfoModel
	{
		string Balance { get; }
		bool IsActive { get; }
	}
}
