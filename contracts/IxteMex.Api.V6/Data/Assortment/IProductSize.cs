using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// IProductSize of plug-in API V6 (implemented by ProductSize).
    /// </summary>
    public interface IProductSize : IEntity
    {
        string Name { get; }
        string KitchenName { get; }
        int MenuIndex { get; }
    }
}
