namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>A tag of the virtual tape markup: the element name a device understands.</summary>
    public interface ITag
    {
        string Name { get; }
    }
}
