using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// Stub of the client created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewClientStub : NewEntityStub, INewClientStub
    {
    }
}
