/*
 * Base for entity builders that keeps the shared entity fields: id, local revision, deletion and
 * RMS flags, and the timestamp pair. Id is fixed at construction, and the rest can be set freely.
 */
using System;

using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.EntityBuilders.Common
{
    public abstract class CommonEntityBuilder
    {
        public Guid Id { get; }
        public int LocalRevision { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsKnownToRms { get; set; }
        public long Timestamp { get; set; }
        public Guid TimestampId { get; set; }

        protected CommonEntityBuilder( Guid id )
        {
            Id = id;
        }

        protected CommonEntityBuilder( ICommonEntity commonEntity )
        {
            if( commonEntity == null )
                throw new ArgumentNullException( "commonEntity" );

            // The argument is cast to the concrete CommonEntity, so any other ICommonEntity
            // implementation throws InvalidCastException.
            var entity = (CommonEntity)commonEntity;
            Id = entity.Id;
            LocalRevision = entity.LocalRevision;
            IsDeleted = entity.IsDeleted;
            IsKnownToRms = entity.IsKnownToRms;
            Timestamp = entity.Timestamp;
            TimestampId = entity.TimestampId;
        }
    }
}
