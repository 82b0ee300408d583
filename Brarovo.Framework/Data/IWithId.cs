namespace Brarovo.Framework.Data
{
    /// <summary>
    /// An object identified by an id of type <typeparamref name="T"/>.
    /// </summary>
    public interface IWithId<out T>
    {
        T Id { get; }
    }
}
