using System;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IProductScale of plug-in API V5 (implemented by ProductScale).
    /// </summary>
    public interface IProductScale : IEntity
    {
        String Name { get; }
        IProductSize DefaultSize { get; }
    }
}
