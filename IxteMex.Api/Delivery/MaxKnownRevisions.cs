/*
 * LINQ to SQL mapping for the single-row MaxKnownRevisions table, which ExchangeStateStorage
 * creates, reads, updates and resets.
 */
using System;
using System.Data.Linq.Mapping;

namespace IxteMex.Api.Delivery
{
    [Table(Name = "MaxKnownRevisions")]
    public class MaxKnownRevisions : IMaxKnownRevisions
    {
        /// <summary>
        /// Always 0 with an ignored setter, so any new instance names the same row.
        /// SaveMaxKnowRevisions relies on this to attach and update the row without loading it
        /// first.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int Id
        {
            get { return IdValue; }
            // ReSharper disable once ValueParameterNotUsed
            set { }
        }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public Guid FrontDatabaseId { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int MaxServerKnownOrdersSyncRevision { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int MaxKnownServerRevision { get; set; }

        private const int IdValue = 0;
    }
}
