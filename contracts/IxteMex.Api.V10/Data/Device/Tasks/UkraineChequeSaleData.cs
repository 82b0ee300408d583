using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class UkraineChequeSaleData
    {
        public UkraineChequeSaleData(List<string> value1, string containerBarcode)
        {
            Value1 = value1;
            ContainerBarcode = containerBarcode;
        }
        public List<string> MarkingCodes { get; set; }
        public string ContainerBarcode { get; set; }
        public List<string> Value1 { get; }
    }
}
