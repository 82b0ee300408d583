using System;

namespace IxteMex.Api.Editors.Stubs
{
    [Serializable]
    public class NewEntityStub
    {
        public int SessionNumber { get; set; }
        public int ActionNumber { get; set; }
    }
}
