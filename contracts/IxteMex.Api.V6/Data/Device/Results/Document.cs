using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The text lines a device returns for a command.
    /// </summary>
    [Serializable]
    public class Document
    {
        public Document(List<string> lines)
        {
            Lines = lines;
        }

        public List<string> Lines { get; set; }
    }
}
