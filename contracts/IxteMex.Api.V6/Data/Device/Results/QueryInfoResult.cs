using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// What a cash register reports about itself.
    /// </summary>
    [Serializable]
    public class QueryInfoResult
    {
    }
}
