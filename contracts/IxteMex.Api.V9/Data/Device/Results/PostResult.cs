using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class PostResult
    {
    }
}
