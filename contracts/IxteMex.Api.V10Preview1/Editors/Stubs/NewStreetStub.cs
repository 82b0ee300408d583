using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// Stub of the street created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewStreetStub : NewEntityStub, INewStreetStub
    {
    }
}
