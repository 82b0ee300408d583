using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// ProductGroup as plug-in API V4 shows it.
    /// </summary>
    public interface IProductGroup : IEntity
    {
        string Name { get; }
        int MenuIndex { get; }
    }
}
