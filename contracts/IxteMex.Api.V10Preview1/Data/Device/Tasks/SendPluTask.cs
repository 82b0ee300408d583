using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Items to upload to a scale's PLU file; the buffer may be emptied first and the upload
    /// started at once.
    /// </summary>
    [Serializable]
    public class SendPluTask
    {
        public SendPluTask(List<SendPluItem> items, bool resetBuffer, bool startUpload)
        {
            Items = items;
            ResetBuffer = resetBuffer;
            StartUpload = startUpload;
        }

        public List<SendPluItem> Items { get; }
        public bool ResetBuffer { get; }
        public bool StartUpload { get; }
    }
}
