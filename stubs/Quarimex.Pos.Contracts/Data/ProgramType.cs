// Stand-in for Quarimex.Pos.Contracts.Data.ProgramType (card/loyalty POS server contract, not served by any registry): the kind of a marketing program.
namespace Quarimex.Pos.Contracts.Data
{
    public enum ProgramType
    {
        Bonus,
        Discount,
        AdvertisingCampaign,
        Yandex
    }
}
