using System;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IProductCategory of plug-in API V5 (implemented by ProductCategory).
    /// </summary>
    public interface IProductCategory : IEntity
    {
        String Name { get; }
    }
}
