using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Security
{
    /// <summary>
    /// IUser of plug-in API V6 (implemented by User).
    /// </summary>
    public interface IUser : IEntity
    {
        string Name { get; }
        bool IsSessionOpen { get; }
        string CellPhone { get; }
        string Card { get; }
    }
}
