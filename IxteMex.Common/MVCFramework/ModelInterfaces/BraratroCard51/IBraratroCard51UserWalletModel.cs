/*
 * One wallet of a user: its name and its balance as text.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	public interface IBraratroCard51UserWalletModel
	{
		string Name { get; }
		string Balance { get; }
	}
}
