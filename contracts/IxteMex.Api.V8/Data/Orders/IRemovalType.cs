using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovalType : IEntity
    {
        bool CommentRequired { get; }
        string Name { get; }
        WriteoffType WriteoffType { get; }
    }
}
