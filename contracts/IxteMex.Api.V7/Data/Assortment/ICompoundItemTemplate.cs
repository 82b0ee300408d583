using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface ICompoundItemTemplate : IEntity
    {
        bool AllowProductsCombining { get; }
        string Name { get; }
        IProductScale Scale { get; }
    }
}
