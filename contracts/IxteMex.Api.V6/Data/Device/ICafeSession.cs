using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Device
{
    /// <summary>
    /// ICafeSession of plug-in API V6 (implemented by CafeSession).
    /// </summary>
    public interface ICafeSession : IEntity
    {
        int Number { get; }
        DateTime OpenTime { get; }
    }
}
