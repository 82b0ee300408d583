using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Security
{
    /// <summary>
    /// IUser of plug-in API V4 (implemented by User).
    /// </summary>
    public interface IUser : IEntity
    {
        string Name { get; }
        bool IsSessionOpen { get; }
        string CellPhone { get; }
    }
}
