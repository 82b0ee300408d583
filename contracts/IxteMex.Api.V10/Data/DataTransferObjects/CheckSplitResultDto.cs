using System;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public class CheckSplitResultDto
    {
        public CheckSplitRequiredResult CheckSplitRequiredResult { get; set; }
    }
}
