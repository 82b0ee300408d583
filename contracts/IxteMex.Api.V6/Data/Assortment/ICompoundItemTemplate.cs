using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ICompoundItemTemplate of plug-in API V6 (implemented by CompoundItemTemplate).
    /// </summary>
    public interface ICompoundItemTemplate : IEntity
    {
        string Name { get; }
        bool AllowProductsCombining { get; }
        IProductScale Scale { get; }
    }
}
