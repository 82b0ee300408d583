// Stand-in for Quarimex.Pos.Contracts.Data.Sex (card/loyalty POS server contract, not served by any registry): a guest's sex (NotSet is the other name of Unspecified).
namespace Quarimex.Pos.Contracts.Data
{
    public enum Sex
    {
        Unspecified,
        Male,
        Female,
        NotSet = Unspecified
    }
}
