using System;

namespace IxteMex.Api.V4.Editors.Stubs
{
    /// <summary>
    /// Stub of an existing entity, with what the front needs to find it.
    /// </summary>
    [Serializable]
    public sealed class ExistingPaymentItemStub : ExistingEntityStub, IPaymentItemStub
    {
        public ExistingPaymentItemStub(Guid id, int? version, IOrderStub order)
            : base(id, version)
        {
            Order = order;
        }

        public IOrderStub Order { get; private set; }
    }
}
