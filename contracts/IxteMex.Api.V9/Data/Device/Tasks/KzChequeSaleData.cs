namespace IxteMex.Api.Data.Device.Tasks
{
    public class KzChequeSaleData
    {
        public KzChequeSaleData(int? unit)
        {
            Unit = unit;
        }

        public int? Unit { get; set; }
    }
}
