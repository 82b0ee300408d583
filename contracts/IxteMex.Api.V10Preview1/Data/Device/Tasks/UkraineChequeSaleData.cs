using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class UkraineChequeSaleData
    {
        public UkraineChequeSaleData(List<string> markingCodes, string containerBarcode)
        {
            MarkingCodes = markingCodes;
            ContainerBarcode = containerBarcode;
        }

        public List<string> MarkingCodes { get; }
        public string ContainerBarcode { get; }
    }
}
