/*
 * Split outcome: the part amounts and whether they go to guests.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ISplitProductResult
    {
        decimal[] Parts { get; }
        bool SplitAmongGuests { get; }
    }
}
