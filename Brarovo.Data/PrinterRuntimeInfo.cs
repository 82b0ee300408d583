/*
 * A data class holding one printer serial number, set by the public constructor or the setter; the
 * protected constructor leaves it null.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PrinterRuntimeInfo")]
    public class PrinterRuntimeInfo
    {

        private string serialNumber;

        protected PrinterRuntimeInfo()
        {
        }

        public PrinterRuntimeInfo(string serialNumber)
        {
            this.serialNumber = serialNumber;
        }

        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }
    }
}
