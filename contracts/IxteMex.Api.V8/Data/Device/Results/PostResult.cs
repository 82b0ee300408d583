using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// What a device returns for a task: whether it succeeded and its message.
    /// </summary>
    [Serializable]
    public class PostResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }
    }
}
