using System;

namespace IxteMex.Api.V4.Data.DataTransferObjects
{
    [Serializable]
    public sealed class EmailDto
    {

    }
}
