namespace IxteMex.Api.V5.Data.Common
{
    /// <summary>
    /// An entity that carries the revision a plug-in read, so an edit of a changed entity can be
    /// refused.
    /// </summary>
    public interface IVersionedEntity : IEntity
    {
        int Revision { get; }
    }
}
