using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// Stub of the order guest created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewOrderGuestItemStub : NewEntityStub, INewOrderGuestItemStub
    {
    }
}
