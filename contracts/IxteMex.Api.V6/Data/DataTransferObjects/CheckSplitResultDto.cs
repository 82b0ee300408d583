using System;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public sealed class CheckSplitResultDto
    {

    }
}
