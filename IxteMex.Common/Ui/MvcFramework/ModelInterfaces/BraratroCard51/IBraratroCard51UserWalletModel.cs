/*
 * Holds the two display strings for one wallet, its name and its balance, with the balance kept as
 * text rather than as a number.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCard51UserWalletModel
    {
        string Name { get; }
        string Balance { get; }
    }
}
