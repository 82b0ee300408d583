namespace Brarovo.Data
{
    /// <summary>
    /// A cheque printer driver that knows how many characters its cheque line holds.
    /// </summary>
    public interface ICharCount
    {
        int CharCount { get; }
    }
}
