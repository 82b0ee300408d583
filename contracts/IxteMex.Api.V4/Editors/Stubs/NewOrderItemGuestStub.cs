using System;

namespace IxteMex.Api.V4.Editors.Stubs
{
    [Serializable]
    public sealed class NewOrderItemGuestStub : NewEntityStub, INewOrderItemGuestStub
    {

    }
}
