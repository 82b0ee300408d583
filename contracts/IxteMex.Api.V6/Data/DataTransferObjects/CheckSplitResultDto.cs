using System;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// Whether an order must be split before payment, and the point of sale to pay it at.
    /// </summary>
    [Serializable]
    public sealed class CheckSplitResultDto
    {
        public CheckSplitRequiredResult CheckSplitRequiredResult { get; set; }

        public IPointOfSale PointOfSale { get; set; }
    }
}
