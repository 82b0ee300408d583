using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IRemovalType of plug-in API V6 (implemented by RemovalType).
    /// </summary>
    public interface IRemovalType : IEntity
    {
        string Name { get; }
        WriteoffType WriteoffType { get; }
        bool CommentRequired { get; }
    }
}
