using System;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IProductSize of plug-in API V5 (implemented by ProductSize).
    /// </summary>
    public interface IProductSize : IEntity
    {
        String Name { get; }
        String KitchenName { get; }
        Int32 MenuIndex { get; }
    }
}
