/*
 * LINQ to SQL mapping for the table holding the delivery terminal id. Id always reads 0 and
 * ignores writes, so every instance maps to the row with key 0.
 */
using System;
using System.Data.Linq.Mapping;

namespace IxteMex.Api.Delivery
{
    [Table(Name = "DeliveryTerminalInformation")]
    public class DeliveryTerminalInformation
    {
        [Column(IsPrimaryKey = true)]
        public int Id
        {
            get { return IdValue; }
            // ReSharper disable once ValueParameterNotUsed
            set { }
        }

        [Column]
        public Guid DeliveryTerminalId { get; set; }

        private const int IdValue = 0;
    }
}
