using System;
using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// IStreet of plug-in API V4 (implemented by Street).
    /// </summary>
    public interface IStreet : IEntity
    {
        String Name { get; }
        Boolean IsActive { get; }
        ICity City { get; }
        Int32 Revision { get; }
    }
}
