namespace IxteMex.Api.Editors.Stubs
{
    public class NewEntityStub
    {
        public int SessionNumber { get; set; }

        public int ActionNumber { get; set; }
    }
}
