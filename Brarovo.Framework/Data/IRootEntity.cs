namespace Brarovo.Framework.Data
{
    /// <summary>
    /// An entity that is stored on its own; other entities refer to it by id, and a deserialization
    /// context keeps one instance per id.
    /// </summary>
    public interface IRootEntity : IEntity
    {
    }
}
