/*
 * Id and deletion flag shared by every delivery wrapper type.
 */
using System;

namespace IxteMex.Api.Delivery.DtoWrappers {
    internal abstract class EntityWrapper {
        public Guid Id { get; set; }
        public bool Deleted { get; set; }
    }
}
