using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// IReserve of plug-in API V5 (implemented by Reserve).
    /// </summary>
    public interface IReserve : IEntity, IReserveStub
    {
        IOrder Order { get; }
        IClient Client { get; }
        DateTime? GuestsComingTime { get; }
        DateTime EstimatedStartTime { get; }
        string Comment { get; }
        ReserveStatus Status { get; }
        IReadOnlyList<ITable> Tables { get; }
        int GuestsCount { get; }
        TimeSpan Duration { get; }
        bool ShouldRemind { get; }
        void GetObjectData (SerializationInfo info, StreamingContext context);
    }
}
