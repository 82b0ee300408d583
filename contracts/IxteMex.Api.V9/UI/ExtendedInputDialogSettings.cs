namespace IxteMex.Api.UI
{
    public class ExtendedInputDialogSettings
    {
        public object MaxDecimalValue { get; set; }

        public object MinDecimalValue { get; set; }

        public object DefaultDecimalValue { get; set; }
    }
}
