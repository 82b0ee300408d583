namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Authorization data: the user and the card used.</summary>
    public interface IAuthData
    {
        IUser User { get; }
        ICard Card { get; }
        string InfoText { get; }
    }
}
