using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public sealed class ChequeTask
    {

    }
}
