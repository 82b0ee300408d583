using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace Orders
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
