using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IRemovalType of plug-in API V4 (implemented by RemovalType).
    /// </summary>
    public interface IRemovalType : IEntity
    {
        string Name { get; }
        WriteoffType WriteoffType { get; }
        bool CommentRequired { get; }
    }
}
