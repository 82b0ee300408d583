using System;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// ICompoundItemTemplate of plug-in API V5 (implemented by CompoundItemTemplate).
    /// </summary>
    public interface ICompoundItemTemplate : IEntity
    {
        String Name { get; }
        Boolean AllowProductsCombining { get; }
        IProductScale Scale { get; }
    }
}
