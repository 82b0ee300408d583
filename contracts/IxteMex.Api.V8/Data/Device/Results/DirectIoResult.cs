using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// What a driver command returned: its text and message.
    /// </summary>
    [Serializable]
    public class DirectIoResult : PostResult
    {
        public DirectIoResult(Document document, string message)
        {
            Document = document;
            Message = message;
        }

        public Document Document { get; set; }
    }
}
