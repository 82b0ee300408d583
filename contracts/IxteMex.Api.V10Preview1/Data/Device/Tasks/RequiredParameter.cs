using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class RequiredParameter
    {
    }
}
