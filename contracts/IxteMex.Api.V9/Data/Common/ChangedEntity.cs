using System;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.Data.Common
{
    public class ChangedEntity<T>
    {
        public ChangedEntity(Guid id, IReserve o, object localRevision)
        {
            Id = id;
            O = o;
            LocalRevision = localRevision;
        }

        public Guid Id { get; set; }

        public IReserve O { get; set; }

        public object LocalRevision { get; set; }
    }
}
