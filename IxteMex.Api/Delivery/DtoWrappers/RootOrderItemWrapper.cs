/*
 * Fields shared by plain and compound order items: rank, size, amount, guest, waiter and combo
 * links.
 */
using System;
using Brarovo.Data;

namespace IxteMex.Api.Delivery.DtoWrappers {
    internal abstract class RootOrderItemWrapper : EntityWrapper {
        public int Rank { get; set; }

        public ProductSizeDto Size { get; set; }

        public string Comment { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Never null here; the converter stores Guid.Empty when the DTO has no guest.
        /// </summary>
        public Guid GuestId { get; set; }

        public UserDto Waiter { get; set; }

        public Guid? ComboId { get; set; }

        public Guid? ComboGroupId { get; set; }

        public DeletionMethodDto DeletionMethod { get; set; }
    }
}
