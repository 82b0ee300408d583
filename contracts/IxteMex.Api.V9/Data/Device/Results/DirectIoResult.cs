using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class DirectIoResult
    {
        public DirectIoResult(Document document, IReadOnlyDictionary<string, string> resultData)
        {
            Document = document;
            ResultData = resultData;
        }

        public Document Document { get; set; }
        /// <summary>The device's named result values (V10's converters carry the agent's name/value list both ways).</summary>
        public IReadOnlyDictionary<string, string> ResultData { get; set; }
    }
}
