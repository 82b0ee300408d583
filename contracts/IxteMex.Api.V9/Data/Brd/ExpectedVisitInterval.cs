namespace IxteMex.Api.Data.Brd
{
    public class ExpectedVisitInterval
    {
        public object From { get; set; }

        public object To { get; set; }
    }
}
