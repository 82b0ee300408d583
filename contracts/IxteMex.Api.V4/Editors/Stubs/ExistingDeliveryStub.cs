using System;

namespace IxteMex.Api.V4.Editors.Stubs
{
    /// <summary>
    /// Stub of an existing entity, with what the front needs to find it.
    /// </summary>
    [Serializable]
    public sealed class ExistingDeliveryStub : ExistingEntityStub, IDeliveryStub
    {
        public ExistingDeliveryStub(Guid id, int? version)
            : base(id, version)
        {
        }
    }
}
