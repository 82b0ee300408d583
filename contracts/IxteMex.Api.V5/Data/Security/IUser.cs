using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Security
{
    /// <summary>
    /// IUser of plug-in API V5 (implemented by User).
    /// </summary>
    public interface IUser : IEntity
    {
        string Name { get; }
        bool IsSessionOpen { get; }
        string CellPhone { get; }
    }
}
