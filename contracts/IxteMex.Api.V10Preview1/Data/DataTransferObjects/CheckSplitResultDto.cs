using System;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public class CheckSplitResultDto
    {
        public CheckSplitRequiredResult CheckSplitRequiredResult { get; set; }
        public IPointOfSale PointOfSale { get; set; }
    }
}
