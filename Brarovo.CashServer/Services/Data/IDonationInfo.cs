/*
 * Pairs a donation type with an account, both read-only.
 */
namespace Brarovo.CashServer.Services.Data
{
    public interface IDonationInfo
    {
        IDonationType DonationType { get; }

        IAccount Account { get; }
    }
}
