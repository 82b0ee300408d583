using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovalType : IEntity
    {
        string Name { get; }
        WriteoffType WriteoffType { get; }
        bool CommentRequired { get; }
    }
}
