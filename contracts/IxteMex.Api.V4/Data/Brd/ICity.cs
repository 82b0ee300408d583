using System;
using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// ICity of plug-in API V4 (implemented by City).
    /// </summary>
    public interface ICity : IEntity
    {
        String Name { get; }
        Boolean IsActive { get; }
    }
}
