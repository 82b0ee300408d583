namespace IxteMex.Api.Data.Common
{
    public interface IVersionedEntity : IEntity
    {
        int Revision { get; }
    }
}
