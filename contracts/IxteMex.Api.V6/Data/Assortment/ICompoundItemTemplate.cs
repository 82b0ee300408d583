using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace Assortment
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
