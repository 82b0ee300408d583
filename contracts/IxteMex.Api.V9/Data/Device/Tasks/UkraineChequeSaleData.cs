using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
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
