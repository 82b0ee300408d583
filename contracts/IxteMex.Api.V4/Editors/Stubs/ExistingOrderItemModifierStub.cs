using System;

namespace IxteMex.Api.V4.Editors.Stubs
{
    /// <summary>
    /// Stub of an existing entity, with what the front needs to find it.
    /// </summary>
    [Serializable]
    public sealed class ExistingOrderItemModifierStub : ExistingEntityStub, IOrderItemModifierStub
    {
        public ExistingOrderItemModifierStub(Guid id, int? version, IOrderItemProductStub orderItemProduct)
            : base(id, version)
        {
            OrderItemProduct = orderItemProduct;
        }

        public IOrderItemProductStub OrderItemProduct { get; private set; }
    }
}
