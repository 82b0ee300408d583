/*
 * None is explicitly zero; the following members get 1, 2 and 3.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public enum EntryCardMode
    {
        None = 0,
        OldBraratroCard,
        Rms,
        BraratroCard5
    }
}
