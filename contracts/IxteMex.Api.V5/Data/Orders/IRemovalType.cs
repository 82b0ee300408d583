using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IRemovalType of plug-in API V5 (implemented by RemovalType).
    /// </summary>
    public interface IRemovalType : IEntity
    {
        string Name { get; }
        WriteoffType WriteoffType { get; }
        bool CommentRequired { get; }
    }
}
