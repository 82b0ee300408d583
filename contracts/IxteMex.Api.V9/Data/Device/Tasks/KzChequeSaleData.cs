namespace IxteMex.Api.Data.Device.Tasks
{
    public class KzChequeSaleData
    {
        public KzChequeSaleData(object unit)
        {
            Unit = unit;
        }

        public object Unit { get; set; }
    }
}
