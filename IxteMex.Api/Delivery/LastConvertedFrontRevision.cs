using System;
using System.Data.Linq.Mapping;

namespace IxteMex.Api.Delivery
{
    [Table(Name = "LastConvertedFrontRevisions")]
    public class LastConvertedFrontRevision
    {
        /// <summary>
        /// One row per entity; SaveLastConvertedFrontRevisions replaces all rows at once.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public Guid EntityId { get; set; }

        /// <summary>
        /// Revision, which have taken place after the last update from the server.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public int Revision { get; set; }
    }
}
