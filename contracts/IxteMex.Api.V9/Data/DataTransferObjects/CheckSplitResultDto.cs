using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.DataTransferObjects
{
    public class CheckSplitResultDto
    {
        public CheckSplitRequiredResult CheckSplitRequiredResult { get; set; }

        public object PointOfSale { get; set; }
    }
}
