using System;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IProductGroup of plug-in API V5 (implemented by ProductGroup).
    /// </summary>
    public interface IProductGroup : IEntity
    {
        String Name { get; }
        Int32 MenuIndex { get; }
    }
}
