using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface ICompoundItemTemplate : IEntity
    {
        string Name { get; }
        bool AllowProductsCombining { get; }
        IProductScale Scale { get; }
    }
}
