using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// The Ukrainian fiscal data of a sale line: its marking codes and container barcode.
    /// </summary>
    [Serializable]
    public class UkraineChequeSaleData
    {
        public UkraineChequeSaleData(List<string> markingCodes, string containerBarcode)
        {
            MarkingCodes = markingCodes;
            ContainerBarcode = containerBarcode;
        }

        public List<string> MarkingCodes { get; set; }

        public string ContainerBarcode { get; set; }
    }
}
